// Stand-in for WPF-UI (Wpf.Ui), written for flakeStory: only what the project calls, plain WPF look.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Navigation;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Appearance")]
[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Markup")]

namespace Wpf.Ui.Controls;

public enum SymbolRegular { Settings24 }

public interface INavigableView<out T>
{
    T ViewModel { get; }
}

public class FluentWindow : Window
{
    /// <summary>
    /// The flag is only stored here and changes nothing, unlike WPF-UI, where it lets the window
    /// content fill the title bar area.
    /// </summary>
    public bool ExtendsContentIntoTitleBar { get; set; }
}

public class TitleBar : Border
{
    /// <summary>
    /// Only the title text is shown, with none of the window buttons that the WPF-UI title bar has.
    /// </summary>
    readonly TextBlock _text = new() { Margin = new Thickness(12, 6, 12, 6), FontSize = 14 };
    public TitleBar() => Child = _text;
    public string Title { get => _text.Text; set => _text.Text = value; }
}

public class SnackbarPresenter : ContentPresenter { }

public class NavigationViewItem : Button
{
    /// <summary>
    /// The icon argument is ignored here, while WPF-UI shows it as the item's symbol icon.
    /// </summary>
    public NavigationViewItem(string content, SymbolRegular icon, Type targetPageType)
    {
        Content = content;
        TargetPageType = targetPageType;
        HorizontalContentAlignment = HorizontalAlignment.Left;
        Padding = new Thickness(10, 6, 10, 6);
        Margin = new Thickness(6, 2, 6, 2);
    }

    public Type TargetPageType { get; }
}

public class NavigationView : Border
{
    public static readonly DependencyProperty MenuItemsSourceProperty = DependencyProperty.Register(
        nameof(MenuItemsSource), typeof(IEnumerable), typeof(NavigationView),
        new PropertyMetadata(null, (d, e) => ((NavigationView)d)._menu.ItemsSource = (IEnumerable?)e.NewValue));

    public static readonly DependencyProperty FooterMenuItemsSourceProperty = DependencyProperty.Register(
        nameof(FooterMenuItemsSource), typeof(IEnumerable), typeof(NavigationView),
        new PropertyMetadata(null, (d, e) => ((NavigationView)d)._footer.ItemsSource = (IEnumerable?)e.NewValue));

    readonly ItemsControl _menu = new(), _footer = new() { Margin = new Thickness(0, 0, 0, 6) };
    readonly Frame _frame = new() { NavigationUIVisibility = NavigationUIVisibility.Hidden };
    readonly ContentPresenter _overlay = new();
    IServiceProvider? _services;

    public NavigationView()
    {
        var menu = new DockPanel { MinWidth = 180 };
        DockPanel.SetDock(_footer, Dock.Bottom);
        menu.Children.Add(_footer);
        menu.Children.Add(_menu);
        menu.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((_, e) =>
        {
            if (e.OriginalSource is NavigationViewItem item) Navigate(item.TargetPageType);
        }));
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        Grid.SetColumn(_frame, 1);
        Grid.SetColumn(_overlay, 1);
        grid.Children.Add(menu);
        grid.Children.Add(_frame);
        grid.Children.Add(_overlay);
        Child = grid;
    }

    public IEnumerable? MenuItemsSource
    {
        get => (IEnumerable?)GetValue(MenuItemsSourceProperty);
        set => SetValue(MenuItemsSourceProperty, value);
    }

    public IEnumerable? FooterMenuItemsSource
    {
        get => (IEnumerable?)GetValue(FooterMenuItemsSourceProperty);
        set => SetValue(FooterMenuItemsSourceProperty, value);
    }

    public object? ContentOverlay { get => _overlay.Content; set => _overlay.Content = value; }

    public void SetServiceProvider(IServiceProvider serviceProvider) => _services = serviceProvider;

    public bool Navigate(Type pageType) => _services?.GetService(pageType) is { } page && _frame.Navigate(page);
}
