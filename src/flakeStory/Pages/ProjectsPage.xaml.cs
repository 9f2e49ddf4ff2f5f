/*
 * A projects page whose view model comes in through the constructor and becomes the DataContext
 * before the XAML is loaded.
 */
using flakeStory.ViewModels;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace flakeStory.Pages;

public partial class ProjectsPage : Page, INavigableView<ProjectsViewModel>
{
    public ProjectsViewModel ViewModel { get; }
    public ProjectsPage(ProjectsViewModel model)
    {
        ViewModel = model;
        DataContext = model;
        InitializeComponent();
    }
}
