/*
 * Holds the one book being edited and exposes the commands its screens bind to. SetBook must run
 * first, since every command except the step commands returns without effect while Project is
 * null. SetBook resets the step and selection, loads the book's characters through
 * characterService and builds new scene, note and timeline view models that share the injected
 * context factory. Deleting a book removes it through a short-lived context, clears all per-book
 * state and has bookService reload its books. Export reads scenes and notes from a fresh context
 * and passes them, with the in-memory characters, to ExportService.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.DTO;
using flakeStory.Models;
using flakeStory.Services;
using flakeStory.Window;
using Microsoft.EntityFrameworkCore;
using Wpf.Ui.Controls;

namespace flakeStory.ViewModels
{
    public partial class SelectedProjectViewModel : ObservableObject
    {
        [ObservableProperty]
        private Book _project;

        /// <summary>
        /// Index of the guided step, kept between 0 and 9 by NextStep and PreviousStep and reset to
        /// 0 by SetBook.
        /// </summary>
        [ObservableProperty]
        private int _currentStep;

        [ObservableProperty]
        private ObservableCollection<CharacterDTO> _characters = new();

        [ObservableProperty]
        private CharacterDTO _currentCharacter;

        [ObservableProperty]
        private ScenesViewModel scenesViewModel;

        [ObservableProperty]
        private NotesViewModel notesViewModel;

        [ObservableProperty]
        private TimelineViewModel timelineViewModel;

        private readonly CharacterService characterService;
        private readonly RelationsService relationsService;
        private readonly IDbContextFactory<FlakeContext> dbContextFactory;
        private readonly BookService bookService;

        public SelectedProjectViewModel(CharacterService characterService, RelationsService relationsService, BookService bookService, IDbContextFactory<FlakeContext> dbContextFactory)
        {
            this.characterService = characterService;
            this.relationsService = relationsService;
            this.dbContextFactory = dbContextFactory;
            this.bookService = bookService;
        }

        /// <summary>
        /// Child view models are rebuilt for each book so none keeps data from the previously
        /// opened book; Characters is replaced with the service's collection, which raises a change
        /// notification for bindings.
        /// </summary>
        public void SetBook(Book book)
        {
            Project = book;
            CurrentStep = 0;
            CurrentCharacter = null;
            Characters.Clear();
            Characters = characterService.GetCharacters(book);

            ScenesViewModel = new ScenesViewModel(book, dbContextFactory);
            NotesViewModel = new NotesViewModel(book, dbContextFactory);
            TimelineViewModel = new TimelineViewModel(book, dbContextFactory);
        }

        [RelayCommand]
        private void DeleteProject()
        {
            if (Project == null) return;

            var messageBox = new MessageBox
            {
                Title = "Вы уверены?",
                Content = "Вы точно хотите удалить книгу. Это действие необратимо!",
                PrimaryButtonText = "Да",
                CloseButtonText = "Нет",
            };

            // Blocks until the dialog closes so the choice is known before anything is deleted.
            var result = messageBox.ShowDialogAsync().Result;

            if (result == MessageBoxResult.Primary)
            {
                using var context = dbContextFactory.CreateDbContext();

                // The book is read again by Id in this context so that Remove acts on an entity
                // this context tracks; if no row is found nothing is deleted, but the view state
                // below is still cleared.
                var DBbook = context.Books.FirstOrDefault(i => i.Id == Project.Id);
                if (DBbook != null)
                {
                    context.Books.Remove(DBbook);
                    context.SaveChanges();
                }

                Project = null;
                Characters.Clear();
                ScenesViewModel = null;
                NotesViewModel = null;
                TimelineViewModel = null;

                // Runs only after SaveChanges, so the reload reflects the deletion.
                bookService.LoadBooks();
            }
        }

        [RelayCommand]
        private void AddNewCharacter()
        {
            if (Project != null)
                Characters.Add(characterService.CreateNew(Project));
        }

        [RelayCommand]
        private void NextStep()
        {
            // Step 9 is the last: from 8 a click moves to 9, and from 9 it shows the message and
            // CurrentStep stays at 9.
            if (CurrentStep == 9)
            {
                MessageBox messageBox = new MessageBox
                {
                    Title = "Дальше двигаться некуда",
                    Content = "Вы проделали все необходимые шаги! Пора начинать писать книгу!",
                    ShowInTaskbar = true
                };
                messageBox.ShowDialogAsync();
            }
            else
            {
                CurrentStep++;
            }
        }

        [RelayCommand]
        private void PreviousStep()
        {
            // Keeps the step from going below 0.
            if (CurrentStep == 0) return;
            CurrentStep--;
        }

        [RelayCommand]
        private void RemoveCharacter()
        {
            if (CurrentCharacter != null)
            {
                var messageBox = new MessageBox
                {
                    Title = "Вы уверены?",
                    Content = "Вы точно хотите удалить персонажа. Это действие необратимо!",
                    PrimaryButtonText = "Да",
                    SecondaryButtonText = "Нет",
                };

                var result = messageBox.ShowDialogAsync().Result;

                if (result == MessageBoxResult.Primary)
                {
                    // The character is removed through the service, then from the bound list, then
                    // the selection is cleared so later commands see no current character.
                    characterService.RemoveCharacter(CurrentCharacter);
                    Characters.Remove(CurrentCharacter);
                    CurrentCharacter = null;
                }
            }
        }

        [RelayCommand]
        private void AddNewRelation()
        {
            if (Project != null && CurrentCharacter != null)
            {
                // The window is modal, so this command returns only after it is closed.
                AddNewRelationWindow window = new AddNewRelationWindow(relationsService, characterService);
                window.SetCurrentCharacter(CurrentCharacter);
                window.ShowDialog();
            }
        }

        [RelayCommand]
        private void CopyShortSynopsis()
        {
            // Overwrites Synopsis with ShortSynopsis; CopySynopsis then carries Synopsis on into
            // LongSynopsis, giving a step-by-step expansion.
            if (Project != null)
                Project.Synopsis = Project.ShortSynopsis;
        }

        [RelayCommand]
        private void CopySynopsis()
        {
            if (Project != null)
                Project.LongSynopsis = Project.Synopsis;
        }

        [RelayCommand]
        private void ExportBookData()
        {
            if (Project == null)
                return;

            // The context stays open until the method ends, which is after Export has used the
            // lists built from it.
            using var context = dbContextFactory.CreateDbContext();
            ExportService exportService = new ExportService(Project);
            // Scenes come ordered by SceneType and are read without tracking, since they are only
            // exported, not changed.
            exportService.Export(
            characters: Characters,
            scenes: new ObservableCollection<Scene>(
                context.Scenes
                .AsNoTracking()
                    .Where(i => i.BookId == Project.Id)
                    .OrderBy(i => i.SceneType)
                    .ToList()),
            notes: new ObservableCollection<Note>(
                context.Notes
                .AsNoTracking()
                    .Where(i => i.BookId == Project.Id)
                    .ToList()));
        }
    }
}
