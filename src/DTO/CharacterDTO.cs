using System.Collections.ObjectModel;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using flakeStory.DTO.Character;
using flakeStory.Models;

namespace flakeStory.DTO;

/// <summary>
/// Персонаж в том виде, в каком его редактирует страница книги
/// </summary>
public partial class CharacterDTO : ObservableObject
{
    [ObservableProperty]
    private int _id;

    [ObservableProperty]
    private string _name = "Новый персонаж";

    [ObservableProperty]
    private string? _description;

    [ObservableProperty]
    private string? _biography;

    [ObservableProperty]
    private int _bookId;

    [ObservableProperty]
    private ObservableCollection<Relationship> _relationships = [];

    [ObservableProperty]
    private Appearance _appearance = new();

    [ObservableProperty]
    private Personality _personality = new();

    /// <summary>
    /// Внешность из JSON, сохранённого в персонаже
    /// </summary>
    public void SetAppearance(string? json)
    {
        Appearance = string.IsNullOrEmpty(json) ? new() : JsonSerializer.Deserialize<Appearance>(json) ?? new();
        Appearance.PropertyChanged += (_, _) => OnPropertyChanged(nameof(Appearance));
    }

    /// <summary>
    /// Личность из JSON, сохранённого в персонаже
    /// </summary>
    public void SetPersonality(string? json)
    {
        Personality = string.IsNullOrEmpty(json) ? new() : JsonSerializer.Deserialize<Personality>(json) ?? new();
        Personality.PropertyChanged += (_, _) => OnPropertyChanged(nameof(Personality));
    }
}
