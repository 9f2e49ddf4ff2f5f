using flakeStory.Models;
using flakeStory.Services;
using flakeStory.ViewModels;
using Velopack;

namespace flakeStory.Tests;

public class BookTests : TestDatabase
{
    private SelectedProjectViewModel OpenSelected(BookService books) =>
        new(new CharacterService(Factory), new RelationsService(Factory), books, Factory);

    private ProjectsViewModel StartProjects()
    {
        BookService books = new(Factory);
        return new(null!, null!, OpenSelected(books), books, new SettingsService(Factory));
    }

    [Fact]
    public void CreatedBookIsReadBackNewestFirstAndOpensWithItsPlan()
    {
        ProjectsViewModel projects = StartProjects();
        projects.CreateNewBookCommand.Execute(null);
        projects.CreateNewBookCommand.Execute(null);
        Book edited = projects.Projects[0];
        edited.Name = "Снежинка";
        edited.Genre = "Фэнтези";
        edited.LongSynopsis = "Подробно";
        using (FlakeContext context = Factory.CreateDbContext())
        {
            context.Characters.Add(new Character() { Name = "Герой", BookId = edited.Id });
            context.Scenes.Add(new Scene() { BookId = edited.Id });
            context.Notes.Add(new Note() { BookId = edited.Id });
            context.TimelineEvents.Add(new TimelineEvent() { BookId = edited.Id });
            context.SaveChanges();
        }

        BookService reread = new(Factory);
        Assert.Equal(2, reread.Books.Count);
        Book book = reread.Books[0];
        Assert.Equal(("Снежинка", "Фэнтези", "Подробно"), (book.Name, book.Genre, book.LongSynopsis));

        SelectedProjectViewModel selected = OpenSelected(reread);
        selected.SetBook(book);
        Assert.Equal("Герой", Assert.Single(selected.Characters).Name);
        Assert.Single(selected.ScenesViewModel.DisplayedScenes);
        Assert.Single(selected.NotesViewModel.Notes);
        Assert.Single(selected.TimelineViewModel.Events!);
    }

    [Fact]
    public void CompletedBookIsListedAfterRestartOnlyWhenSettingsSay()
    {
        Book book = new BookService(Factory).CreateNewBook();
        book.IsCompleted = true;
        Assert.Empty(StartProjects().Projects);

        new SettingsViewModel(new SettingsService(Factory), new RelationsService(Factory)).CurrentSettings.ShowCompleted = true;
        Assert.Equal(book.Id, Assert.Single(StartProjects().Projects).Id);
    }

    [Fact]
    public async Task UpdateCheckOnACopyThatIsNotInstalledSaysSo()
    {
        VelopackApp.Build().Run();
        SettingsViewModel settings = new(new SettingsService(Factory), new RelationsService(Factory));
        await settings.CheckUpdateCommand.ExecuteAsync(null);
        Assert.Equal("Обновления доступны в установленной версии приложения.", settings.UpdateStatus);
    }
}
