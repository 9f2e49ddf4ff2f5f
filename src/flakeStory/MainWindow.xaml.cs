/*
 * The constructor binds the view model and builds the XAML. It then migrates and seeds a directly
 * created FlakeContext and clears pictures against the current book list. Last, it attaches the
 * snackbar, navigation and dialog services to controls declared in the XAML.
 */
using System;
using System.Windows.Controls;
using flakeStory.Migrations.Seeders;
using flakeStory.Models;
using flakeStory.ViewModels;
using Microsoft.EntityFrameworkCore;
using Wpf.Ui.Controls;

namespace flakeStory
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : FluentWindow
    {
        public MainWindow(
            MainWindowViewModel model,
            Wpf.Ui.INavigationService navigationService,
            IServiceProvider serviceProvider,
            Wpf.Ui.ISnackbarService snackbarService,
            Wpf.Ui.IContentDialogService contentDialogService
            )
        {
            DataContext = model;
            // This must run before the Set calls below, because SnackbarPresenter, NavigationView
            // and RootContentDialog only exist once the XAML is loaded.
            InitializeComponent();
            using FlakeContext context = new();
            context.Database.Migrate();
            BaseSeed.Seed(context);
            // The path is relative, so it is resolved against the process's current directory.
            if (Directory.Exists("pictures"))
                Services.FilesClearingService.ClearPictures(new(context.Books.AsNoTracking().ToList()));
            snackbarService.SetSnackbarPresenter(SnackbarPresenter);

            navigationService.SetNavigationControl(NavigationView);
            contentDialogService.SetDialogHost(RootContentDialog);

            NavigationView.SetServiceProvider(serviceProvider);
        }
    }
}
