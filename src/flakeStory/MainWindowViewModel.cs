/*
 * Holds the selected book and the two item lists bound to the navigation view. The toolkit's
 * source generator turns each field into an observable property.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using flakeStory.Models;
using flakeStory.Pages;
using Wpf.Ui.Controls;

namespace flakeStory;

public partial class MainWindowViewModel : ObservableObject
{
    [ObservableProperty]
    private Book _selectedProject = null!;

    /// <summary>
    /// Each item pairs a label with a page type, which the navigation view resolves through the
    /// service provider set in MainWindow.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<object> _menuItems = new ObservableCollection<object>()
    {
        new NavigationViewItem("Книги", (SymbolRegular)62593, typeof(ProjectsPage)),
        new NavigationViewItem("Выбранная книга", (SymbolRegular)57740, typeof(SelectedProjectPage))
    };

    [ObservableProperty]
    private ObservableCollection<object> _footerMenuItems = new ObservableCollection<object>()
    {
        new NavigationViewItem("Настройки", SymbolRegular.Settings24, typeof(SettingsPage))
    };
}
