/*
 * Holds a character's looks as ten optional text values. The toolkit's source generator turns each
 * private field into a public property that raises change notifications, so bound views refresh
 * when a value is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace flakeStory.DTO.Character;

public partial class Appearance : ObservableObject
{
    /// <summary>
    /// Every field is nullable, so any of them may be left unset.
    /// </summary>
    [ObservableProperty]
    private string? _age;
    
    [ObservableProperty]
    private string? _eyes;
    
    [ObservableProperty]
    private string? _growth;
    
    [ObservableProperty]
    private string? _hairs;
    
    [ObservableProperty]
    private string? _sex;

    [ObservableProperty]
    private string? _race;
    
    [ObservableProperty]
    private string? _constitution;
    
    [ObservableProperty]
    private string? _style;
    
    [ObservableProperty]
    private string? _face;

    [ObservableProperty]
    private string? _distinctiveFeatures;
}
