/*
 * Stores a typed link between two timeline event ids in one book; the toolkit generates a
 * change-notifying public property from each private field, so the class must stay partial.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace flakeStory.Models
{
    public partial class TimelineEventLink : ObservableObject
    {
        [ObservableProperty]
        private int id;

        [ObservableProperty]
        private int bookId;

        [ObservableProperty]
        private int fromEventId;

        [ObservableProperty]
        private int toEventId;

        [ObservableProperty]
        private TimelineLinkType linkType;
    }
}
