/*
 * Fixed value sets for scene kinds and for kinds of timeline link.
 */
namespace flakeStory.Models
{
    public enum SceneTypes { Commencement, Plot, Denouement }
    public enum TimelineLinkType { Narration, Chronology }
}
