/*
 * Shows the main window when the host starts, unless a MainWindow is already open, and once that
 * window has loaded it navigates its NavigationView to ProjectsPage. StartAsync does its work
 * synchronously and returns a completed task, and StopAsync does nothing.
 */
using System.Linq;
using flakeStory.Pages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Windows;

namespace flakeStory.Services;

public class ApplicationHostService : IHostedService
{
    private readonly IServiceProvider _serviceProvider;

    public ApplicationHostService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        return HandleActivationAsync();
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    private Task HandleActivationAsync()
    {
        // If a MainWindow already exists, activation stops here, so a second window is not
        // created.
        if (Application.Current.Windows.OfType<MainWindow>().Any())
        {
            return Task.CompletedTask;
        }
        var mainWindow = _serviceProvider.GetRequiredService<MainWindow>();
        // The handler is attached before Show, so the Loaded event raised during the first layout
        // is not missed.
        mainWindow.Loaded += OnMainWindowLoaded;
        mainWindow?.Show();

        return Task.CompletedTask;
    }
    private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
    {
        // The handler is a method, so it cannot capture the window; it recovers the window from
        // sender.
        if (sender is not MainWindow mainWindow) { return; }
        mainWindow.NavigationView.Navigate(typeof(ProjectsPage));
    }
}
