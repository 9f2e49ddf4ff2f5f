/*
 * Lists the user's books and lets them create a book or open one. The completed-books setting is
 * passed to the book service before its Books collection becomes Projects. Choosing a book records
 * it on the main window model and on the selected-project view model, then navigates to its page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.Models;
using flakeStory.Pages;
using flakeStory.Services;
using System.Collections.ObjectModel;
using Wpf.Ui;

namespace flakeStory.ViewModels;
public partial class ProjectsViewModel : ObservableObject
{
    readonly INavigationService _navigationService;
    readonly MainWindowViewModel _mainModel;
    readonly SelectedProjectViewModel _selectedProjectViewModel;
    private readonly BookService bookService;

    [ObservableProperty]
    private ObservableCollection<Book> _projects;

    public ProjectsViewModel(MainWindowViewModel mainModel,
        INavigationService navigationService,
        SelectedProjectViewModel selectedProjectViewModel,
        BookService bookService,
        SettingsService settingsService)
    {
        _selectedProjectViewModel = selectedProjectViewModel;
        _navigationService = navigationService;
        _mainModel = mainModel;
        bookService.SetWithCompleted(settingsService.GetSetting().ShowCompleted);
        // Sets the backing field directly, so no change notification is raised during
        // construction. Projects is the same collection object as the service's Books.
        _projects = bookService.Books;
        this.bookService = bookService;
    }

    [RelayCommand]
    private void CreateNewBook()
    {
        Book b = bookService.CreateNewBook();
        Projects.Add(b);
    }

    [RelayCommand]
    private void OnSelectProject(Book project)
    {
        _mainModel.SelectedProject = project;
        // The selected-project view model gets the book before navigation, so the page opens with
        // that book already set.
        _selectedProjectViewModel.SetBook(project);
        _navigationService.Navigate(typeof(SelectedProjectPage));
    }
}
