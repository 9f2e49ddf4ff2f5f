/*
 * Book entity that notifies the UI of changes, with each private field turned into a bindable
 * property by the MVVM toolkit source generator. Two generated commands act on it: one flips the
 * completion flag and shows a message, the other copies a chosen image into a local pictures
 * folder and stores that path as the cover. CompleteButtonText is computed from IsCompleted, so
 * the generated IsCompleted change hook raises its notification. Characters holds the related
 * character entities.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;
using Wpf.Ui.Controls;

namespace flakeStory.Models;

public partial class Book : ObservableObject
{
    /// <summary>
    /// Идентификатор книги
    /// </summary>
    [ObservableProperty]
    private int id;

    /// <summary>
    /// Наименование книги
    /// </summary>
    [ObservableProperty]
    private string name = "Название";

    /// <summary>
    /// Цвет книги
    /// </summary>
    [ObservableProperty]
    private string? color;

    /// <summary>
    /// Обложка книги
    /// </summary>
    [ObservableProperty]
    private string? cover;

    /// <summary>
    /// Сеттинг книги
    /// </summary>
    [ObservableProperty]
    private string? setting;

    /// <summary>
    /// Жанр книги
    /// </summary>
    [ObservableProperty]
    private string? genre;

    /// <summary>
    /// Описание книги
    /// </summary>
    [ObservableProperty]
    private string? description;

    /// <summary>
    /// Аннотация книги
    /// </summary>
    [ObservableProperty]
    private string? annotation;

    /// <summary>
    /// Короткая аннотация
    /// </summary>
    [ObservableProperty]
    private string? shortSynopsis;

    /// <summary>
    /// Аннотация книги
    /// </summary>
    [ObservableProperty]
    private string? synopsis;

    /// <summary>
    /// Полная аннотация
    /// </summary>
    [ObservableProperty]
    private string? longSynopsis;

    /// <summary>
    /// Дата изменения данных книги
    /// </summary>
    [ObservableProperty]
    private DateTime updatedAt;

    /// <summary>
    /// Книга полностью написана и готова к изданию
    /// </summary>
    [ObservableProperty]
    private bool isCompleted;
    
    /// <summary>
    /// Computed with no backing field, so bindings only refresh when OnIsCompletedChanged raises
    /// the notification.
    /// </summary>
    public string CompleteButtonText => IsCompleted ? completedText : unCompletedText;

    partial void OnIsCompletedChanged(bool value)
    {
        // Without this, a bound button keeps its old label after IsCompleted changes.
        OnPropertyChanged("CompleteButtonText");
    }

    const string completedText = "Раззавершить книгу :)";

    const string unCompletedText = "Завершить книгу";

    [RelayCommand]
    async Task CompleteBook()
    {
        // Toggled before the dialog is built, so the message below describes the new state.
        IsCompleted=!IsCompleted;
        var dlg = new MessageBox()
        {
            Title = "Статус книги изменён",
        };
        dlg.Content = IsCompleted
            ? "Поздравляем вас с завершением книги!\r\n" +
                    "Вперёд, к новым свершениям!\r\n" +
                    "После перезапуска программы эта книга больше не будет отображаться на главной странице программы.\r\n" +
                    "Если вы захотите снова её увидеть, включите соответствующую опцию в настройках."
            : "Книга снова готова к работе!";
        // The command finishes only after the user closes the dialog.
        await dlg.ShowDialogAsync();
    }

    [RelayCommand]
    void ChangeCover()
    {
        var dlg = new Microsoft.Win32.OpenFileDialog()
        {
            Filter = "Images |*.jpg;*.jpeg;*.png"
        };
        var result = dlg.ShowDialog();
        if (result == true)
        {
            // Relative to the current working directory, not the executable's folder.
            var path = Path.Combine(".", "pictures");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            var rnd = new Random();
            // A random number is prefixed to the file name so images with the same name land in
            // separate files, e.g. "cover.png" becomes "184620931cover.png".
            var newPath = rnd.Next().ToString();
            path = Path.Combine(".", "pictures", newPath + Path.GetFileName(dlg.FileName));
            // Copying is skipped when the source already is the destination path, and overwrite is
            // allowed otherwise.
            if (dlg.FileName != path)
                File.Copy(dlg.FileName, path, true);
            // The stored cover is the relative path of the copy, not the original file.
            Cover = path;
        }
    }


    /// <summary>
    /// Авторы, характеры, герои
    /// </summary>
    [ObservableProperty]
    private List<Character> characters = [];
}
