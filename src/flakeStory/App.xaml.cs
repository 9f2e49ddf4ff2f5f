/*
 * Builds, when the class loads, a generic host that registers the main window, view models, pages,
 * the Wpf.Ui navigation, snackbar and dialog services, a FlakeContext factory and the domain
 * services, all as singletons. On startup it first initializes the installed data storage, then
 * applies the accent colors, and only then starts the host, which runs the registered hosted
 * service. If any of these steps throws, the message is logged and shown in a dialog, and the
 * application shuts down.
 */
using System;
using System.Windows;
using CommonClasses;
using flakeStory.Migrations.Seeders;
using flakeStory.Models;
using flakeStory.Pages;
using flakeStory.Services;
using flakeStory.ViewModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Wpf.Ui;

namespace flakeStory
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        // The.NET Generic Host provides dependency injection, configuration, logging, and other services.
        // https://docs.microsoft.com/dotnet/core/extensions/generic-host
        // https://docs.microsoft.com/dotnet/core/extensions/dependency-injection
        // https://docs.microsoft.com/dotnet/core/extensions/configuration
        // https://docs.microsoft.com/dotnet/core/extensions/logging
        private static readonly IHost _host = Host
        .CreateDefaultBuilder()
        .ConfigureAppConfiguration(c => c.SetBasePath(AppContext.BaseDirectory))
        .ConfigureServices((context, services) =>
        {
            // Hosted services run when _host.Start is called in OnStartup, not while the host is
            // being built.
            services.AddHostedService<ApplicationHostService>();

            // Main window with navigation
            services.AddSingleton<MainWindow>();
            services.AddSingleton<MainWindowViewModel>();
            services.AddSingleton<Window.AddNewRelationWindow>();

            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<ISnackbarService, SnackbarService>();
            services.AddSingleton<IContentDialogService, ContentDialogService>();
            // A null options action means the factory supplies no provider settings here. The
            // singleton lifetime lets the singleton services below take the factory as a
            // dependency.
            services.AddDbContextFactory<FlakeContext>(
                (Action<DbContextOptionsBuilder>?)null,
                ServiceLifetime.Singleton
                );
            services.AddSingleton<CharacterService>();
            services.AddSingleton<BookService>();
            services.AddSingleton<SettingsService>();
            services.AddSingleton<RelationsService>();
            // Projects
            services.AddSingleton<ProjectsPage>();
            services.AddSingleton<ProjectsViewModel>();
            services.AddSingleton<AddRelationViewModel>();
            //Settings
            services.AddSingleton<SettingsPage>();
            services.AddSingleton<SettingsViewModel>();
            //SelectedProject
            services.AddSingleton<SelectedProjectPage>();
            services.AddSingleton<SelectedProjectViewModel>();
        }).Build();

        /// <summary>
        /// Occurs on the start of the application.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // The order matters: storage and colors are set up before the host starts. If
            // Initialize throws, the host is never started.
            try
            {
                InstalledDataStorage.Initialize();
                ConfigureColors();
                 _host.Start();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
                MessageBox.Show(ex.Message, "Ошибка запуска", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }
        }
        private static void ConfigureColors()
        {
            // Four fixed RGB colors are applied as the Wpf.Ui accent palette before the host
            // starts any windows.
            Wpf.Ui.Appearance.ApplicationAccentColorManager.Apply(
                System.Windows.Media.Color.FromRgb(221, 17, 29),
                System.Windows.Media.Color.FromRgb(221, 109, 17),
                System.Windows.Media.Color.FromRgb(17, 20, 221),
                System.Windows.Media.Color.FromRgb(68, 221, 17)
            );
        }
    }
}
