/*
 * A page for the selected project; the constructor stores the view model and makes it the
 * DataContext before InitializeComponent.
 */
using flakeStory.ViewModels;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace flakeStory.Pages;

public partial class SelectedProjectPage : Page, INavigableView<SelectedProjectViewModel>
{
    public SelectedProjectViewModel ViewModel { get; }
    public SelectedProjectPage(SelectedProjectViewModel model)
    {
        ViewModel = model;
        DataContext = model;
        InitializeComponent();
    }
}
