using flakeStory.Models;
using flakeStory.Services;
using flakeStory.ViewModels;

namespace flakeStory.Tests;

public class PlanTests : TestDatabase
{
    private readonly Book book;

    public PlanTests()
    {
        book = new BookService(Factory).CreateNewBook();
    }

    [Fact]
    public void ScenesBelongToTheirPartAndEditsAndRemovalsAreKept()
    {
        ScenesViewModel scenes = new(book, Factory);
        Assert.Equal("Завязка", scenes.SelectedSceneType.SceneTypeName);
        scenes.AddSceneCommand.Execute(null);
        scenes.AddSceneCommand.Execute(null);
        Assert.All(scenes.DisplayedScenes, i => Assert.Equal(SceneTypes.Commencement, i.SceneType));
        scenes.CurrentScene.Name = "Встреча";
        scenes.CurrentScene.AlreadyWritten = true;
        scenes.CurrentScene = scenes.DisplayedScenes[0];
        scenes.RemoveSceneCommand.Execute(null);
        scenes.SelectedSceneType = scenes.SceneTypesList[2];
        Assert.Empty(scenes.DisplayedScenes);

        Scene kept = Assert.Single(new ScenesViewModel(book, Factory).DisplayedScenes);
        Assert.Equal(("Встреча", true, SceneTypes.Commencement), (kept.Name, kept.AlreadyWritten, kept.SceneType));
    }

    [Fact]
    public void RemovingTheSelectedNoteWorksWhenTheListClearsTheSelection()
    {
        NotesViewModel notes = new(book, Factory);
        notes.AddNoteCommand.Execute(null);
        notes.SelectedNote.NoteText = "Оставить";
        notes.AddNoteCommand.Execute(null);
        notes.Notes.CollectionChanged += (_, _) => notes.SelectedNote = null!;
        notes.RemoveNoteCommand.Execute(null);

        Assert.Equal("Оставить", Assert.Single(new NotesViewModel(book, Factory).Notes).NoteText);
    }

    [Fact]
    public void TimelineLinksOrderTheEventsAndEverythingIsKept()
    {
        TimelineViewModel timeline = new(book, Factory);
        foreach (string title in new[] { "A", "B", "C" })
        {
            timeline.AddEventCommand.Execute(null);
            timeline.SelectedEvent!.Title = title;
        }
        TimelineEvent a = timeline.Events![0], b = timeline.Events[1], c = timeline.Events[2];
        timeline.AddConnection(a, b, TimelineLinkType.Chronology);
        timeline.AddConnection(b, c, TimelineLinkType.Chronology);
        timeline.AddConnection(c, a, TimelineLinkType.Narration);
        timeline.AddConnection(a, b, TimelineLinkType.Narration);
        timeline.ShowByChronologyCommand.Execute(null);
        Assert.Equal("ABC", string.Concat(timeline.Events.Select(i => i.Title)));
        timeline.ShowByNarrationCommand.Execute(null);
        Assert.Equal("CAB", string.Concat(timeline.Events.Select(i => i.Title)));

        TimelineViewModel reopened = new(book, Factory);
        Assert.Equal("CAB", string.Concat(reopened.Events!.Select(i => i.Title)));
        Assert.Equal("ABC", string.Concat(reopened.Events.OrderBy(i => i.ChronologyOrder).Select(i => i.Title)));
        Assert.Equal(4, reopened.Connections!.Count);
        reopened.SelectedEvent = reopened.Events.Single(i => i.Title == "B");
        reopened.RemoveEventCommand.Execute(null);
        TimelineEvent moved = reopened.Events[0];
        reopened.BeginMoveNode();
        reopened.MoveNode(moved, 400, 300);
        reopened.EndMoveNode(moved);

        TimelineViewModel again = new(book, Factory);
        TimelineConnectionViewModel left = Assert.Single(again.Connections!);
        Assert.Equal(TimelineLinkType.Narration, left.Link.LinkType);
        TimelineEvent read = again.Events!.Single(i => i.Id == moved.Id);
        Assert.Equal((400d, 300d), (read.NodeX, read.NodeY));

        foreach (string title in new[] { "D", "E" })
        {
            again.AddEventCommand.Execute(null);
            again.SelectedEvent!.Title = title;
        }
        again.AddConnection(again.Events[3], again.Events[2], TimelineLinkType.Narration);
        Assert.Equal("CAED", string.Concat(new TimelineViewModel(book, Factory).Events!.Select(i => i.Title)));
    }
}
