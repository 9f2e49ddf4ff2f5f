// Stand-in for WPF-UI (Wpf.Ui), written for flakeStory: only what the project calls, plain WPF look.
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace Wpf.Ui;

public interface INavigationService
{
    void SetNavigationControl(NavigationView navigation);
    bool Navigate(Type pageType);
}

public class NavigationService : INavigationService
{
    NavigationView? _view;
    public void SetNavigationControl(NavigationView navigation) => _view = navigation;
    public bool Navigate(Type pageType) => _view?.Navigate(pageType) ?? false;
}

public interface ISnackbarService
{
    void SetSnackbarPresenter(SnackbarPresenter presenter);
}

public class SnackbarService : ISnackbarService
{
    /// <summary>
    /// The presenter is dropped here, so no snackbar can ever be shown, unlike WPF-UI.
    /// </summary>
    public void SetSnackbarPresenter(SnackbarPresenter presenter) { }
}

public interface IContentDialogService
{
    void SetDialogHost(ContentPresenter host);
}

public class ContentDialogService : IContentDialogService
{
    public void SetDialogHost(ContentPresenter host) { }
}
