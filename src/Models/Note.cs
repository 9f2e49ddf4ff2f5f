using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace flakeStory.Models;

public partial class Note : ObservableObject
{
    /// <summary>
    /// Идентификатор заметки
    /// </summary>
    [ObservableProperty]
    private int id;

    /// <summary>
    /// Наименование справки
    /// </summary>
    [ObservableProperty]
    private string name = "Заметка #";

    /// <summary>
    /// Текст заметки
    /// </summary>
    [ObservableProperty]
    private string? noteText;

    /// <summary>
    /// Книга, к которой относится справка
    /// </summary>
    [ObservableProperty]
    private int bookId;
    /// <summary>
    /// A plain property rather than an observable one, so changing it raises no notification,
    /// unlike BookId.
    /// </summary>
    public Book? Book { get; set; }
}
