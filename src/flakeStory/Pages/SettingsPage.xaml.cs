/*
 * Settings page bound to SettingsViewModel, which it exposes for navigation and uses as its data
 * context. A hyperlink click opens a web address in the default browser.
 */
using flakeStory.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Wpf.Ui.Controls;

namespace flakeStory.Pages;

public partial class SettingsPage : Page, INavigableView<SettingsViewModel>
{
    public SettingsViewModel ViewModel { get; }
    public SettingsPage(SettingsViewModel model)
    {
        ViewModel = model;
        // Set before InitializeComponent, so bindings resolve against the view model as soon as
        // the XAML loads.
        DataContext = model;
        InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {

    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
        var p = new Process
        {
            StartInfo = new ProcessStartInfo("https://boosty.to/bribenor/donate")
            {
                UseShellExecute = true
            }
        };
        p.Start();
    }
}
