/*
 * Loads one book's notes without tracking and saves every edit at once. Each note's
 * PropertyChanged causes an Update and a SaveChanges in a fresh, short-lived context. Adding
 * inserts an empty note first, then subscribes to it, lists it and selects it. Removing
 * unsubscribes, drops the note from the list and deletes it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;

namespace flakeStory.ViewModels;

public partial class NotesViewModel : ObservableObject
{
    private readonly IDbContextFactory<FlakeContext> dbContextFactory;
    private readonly Book book;
    [ObservableProperty]
    private ObservableCollection<Note> notes;
    [ObservableProperty]
    private Note selectedNote;
    
    public NotesViewModel(Book book, IDbContextFactory<FlakeContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
        this.book = book;

        // The notes are loaded untracked, so no context keeps them. Each later save attaches them
        // to its own new context.
        using (FlakeContext db = dbContextFactory.CreateDbContext())
        {
            Notes = new ObservableCollection<Note>(
                db.Notes.AsNoTracking().Where(i => i.BookId == book.Id).ToList()
                );
            foreach (Note note in Notes)
            {
                note.PropertyChanged += IsChanged;
            }
        }
    
    }

    [RelayCommand]
    private void AddNote()
    {
        // A new note gets only its BookId, and every other field keeps its default until the user
        // edits it.
        Note newNote = new Note()
        {
            BookId = book.Id
        };
        using (FlakeContext db = dbContextFactory.CreateDbContext())
        {
            db.Notes.Add(newNote);
            db.SaveChanges();
            // The subscription comes after the insert, so the note is already in the database
            // before any edit triggers an Update.
            newNote.PropertyChanged += IsChanged;
            Notes.Add(newNote);
            SelectedNote = newNote;
        }

    }
    [RelayCommand]
    private void RemoveNote()
    {
        if (SelectedNote == null)
        {
            return;
        }
        // The note is kept in a local first, because SelectedNote may change when it leaves the
        // bound list. Unsubscribing before that stops a stray Update from firing during removal.
        Note note = SelectedNote;
        SelectedNote.PropertyChanged -= IsChanged;
        Notes.Remove(SelectedNote);
        using (FlakeContext db = dbContextFactory.CreateDbContext())
        {
            db.Notes.Remove(note);
            db.SaveChanges();
            SelectedNote = null;
        }
    }

    /// <summary>
    /// Any property change on any note saves the whole note. Senders that are not notes are
    /// ignored.
    /// </summary>
    private void IsChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not Note note)
        {
            return;
        }
        using (FlakeContext db = dbContextFactory.CreateDbContext())
        {
            db.Notes.Update(note);
            db.SaveChanges();
        }
    }

}
