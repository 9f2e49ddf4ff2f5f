/*
 * Holds a character's personality traits as optional text. Each field becomes a generated public
 * property that notifies bound views when changed.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace flakeStory.DTO.Character
{
    public partial class Personality : ObservableObject
    {
        [ObservableProperty]
        private string? _motivation;

        [ObservableProperty]
        private string? _target;
        [ObservableProperty]
        private string? _conflict;
        /// <summary>
        /// This Growth is separate from Appearance's Growth, and the two classes share no state.
        /// </summary>
        [ObservableProperty]
        private string? _growth;
        [ObservableProperty]
        private string? _character;
        [ObservableProperty]
        private string? _weakness;
        [ObservableProperty]
        private string? _habits;
        [ObservableProperty]
        private string? _fear;
        [ObservableProperty]
        private string? _occupation;
    }
}
