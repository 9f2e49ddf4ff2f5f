/*
 * Observable data models for relationships between characters, scenes, timeline events and
 * settings. Each [ObservableProperty] field becomes a generated public property that raises change
 * notifications when set. Relationship and RelationshipType do not delete themselves: their
 * DeleteIt command only raises IsReadyToDelete with the instance, and whoever subscribed removes
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace flakeStory.Models;

public partial class Relationship : ObservableObject
{
    [ObservableProperty] private int   id;
    [ObservableProperty] private bool  isMutual;
    [ObservableProperty] private int   typeId;
    [ObservableProperty] private RelationshipType type;
    [ObservableProperty] private int   fromCharacterId;
    [ObservableProperty] private Character fromCharacter;
    [ObservableProperty] private int   toCharacterId;
    [ObservableProperty] private Character toCharacter;
    /// <summary>
    /// Raised by DeleteIt with this instance. If nothing has subscribed, invoking the command does
    /// nothing.
    /// </summary>
    public event Action<Relationship>? IsReadyToDelete;
    /// <summary>
    /// The toolkit generates a DeleteItCommand property from this method, so views can bind to it.
    /// </summary>
    [RelayCommand]
    private void DeleteIt()
    {
        IsReadyToDelete?.Invoke(this);
    }
}

public partial class RelationshipType : ObservableObject
{
    [ObservableProperty] private int id;
    [ObservableProperty] private string name="";
    [ObservableProperty] private string color="#00FF22";

    public event Action<RelationshipType>? IsReadyToDelete;
    [RelayCommand]
    private void DeleteIt()
    {
        IsReadyToDelete?.Invoke(this);
    }
}

public partial class Scene : ObservableObject
{
     /// <summary>
     /// BookId and Book are plain auto-properties, so changing them raises no change notification,
     /// unlike the generated properties.
     /// </summary>
     public int BookId { get; set; }
     [ObservableProperty] private int id;
     public Book? Book { get; set; }
     [ObservableProperty] private string name = "Новая сцена";
     [ObservableProperty] private string? description;
     [ObservableProperty] private bool alreadyWritten;
     /// <summary>
     /// Holds the enum value directly. SceneType pairs the same enum with a display name.
     /// </summary>
     [ObservableProperty] private SceneTypes sceneType;
}

public partial class SceneType : ObservableObject
{
     [ObservableProperty] private SceneTypes sceneTypes;
     [ObservableProperty] private string sceneTypeName;
}

public partial class Settings : ObservableObject
{
    [ObservableProperty] private int id;
    [ObservableProperty] private bool showCompleted;
}
public partial class TimelineEvent : ObservableObject
{
    [ObservableProperty] private int id;
    [ObservableProperty] private string title="Новое событие";
    [ObservableProperty] private string? description;
    [ObservableProperty] private int chronologyOrder;
    [ObservableProperty] private int narrationOrder;
    [ObservableProperty] private bool isRequired = true;
    [ObservableProperty] private double nodeX;
    [ObservableProperty] private double nodeY;
    /// <summary>
    /// The display coordinates are marked NotMapped, which keeps them out of database mapping. Only
    /// NodeX and NodeY are stored.
    /// </summary>
    [ObservableProperty] [property: NotMapped]private double displayNodeX;
    [ObservableProperty] [property:NotMapped] private double displayNodeY;
    [ObservableProperty] private int bookId;
    public Book? Book { get; set; }
}
