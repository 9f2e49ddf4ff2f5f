/*
 * Loads one book's timeline events and their links into observable collections, lets the user add,
 * remove, drag and connect event nodes, and writes each change at once through a short-lived
 * database context. Events have two coordinate pairs: stored NodeX/NodeY, edited in free layout,
 * and DisplayNodeX/DisplayNodeY, which the canvas shows and which the chronology and narration
 * views rearrange without saving. Links of one type form chains, and adding a link renumbers every
 * event's narration and chronology order from those chains. Canvas size follows the display
 * coordinates through property-change handlers attached when events are loaded or added.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;

namespace flakeStory.ViewModels;

public partial class TimelineViewModel : ObservableObject
{
    private readonly IDbContextFactory<FlakeContext> dbContextFactory;
    private readonly Book book;
    /// <summary>
    /// Set by BeginMoveNode and cleared by EndMoveNode, so coordinate changes during a drag are
    /// saved once at the end rather than on every step.
    /// </summary>
    private bool isMovingNode;
    /// <summary>
    /// True while a chronology or narration view is shown; drags then move only display
    /// coordinates, which are never saved.
    /// </summary>
    private bool isVisualLayoutActive;

    [ObservableProperty]
    private ObservableCollection<TimelineEvent>? events;

    [ObservableProperty]
    private ObservableCollection<TimelineConnectionViewModel>? connections;

    [ObservableProperty]
    private TimelineEvent? selectedEvent;

    [ObservableProperty]
    private TimelineConnectionViewModel? selectedConnection;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ZoomPercent))]
    private double zoom = 1;

    /// <summary>
    /// Zoom 1.1 gives 110.
    /// </summary>
    public int ZoomPercent => (int)Math.Round(Zoom * 100);

    /// <summary>
    /// Keeps 290 pixels past the rightmost node with a floor of 1400; a node at DisplayNodeX 1300
    /// gives 1590.
    /// </summary>
    public double CanvasWidth => Events?.Count > 0
        ? Math.Max(1400, Events.Max(e => e.DisplayNodeX) + 290)
        : 1400;

    public double CanvasHeight => Events?.Count > 0
        ? Math.Max(900, Events.Max(e => e.DisplayNodeY) + 190)
        : 900;

    public TimelineViewModel(Book book, IDbContextFactory<FlakeContext> dbContextFactory)
    {
        this.book = book;
        this.dbContextFactory = dbContextFactory;
        using (FlakeContext context = dbContextFactory.CreateDbContext())
        {
            // Events must be filled before the links are read, because CreateConnectionViewModel
            // looks both ends up in this collection.
            Events = new ObservableCollection<TimelineEvent>(context.TimelineEvents.AsNoTracking()
                .Where(i => i.BookId == book.Id)
                .OrderBy(i => i.NarrationOrder)
                .ThenBy(i => i.ChronologyOrder)
                .ThenBy(i => i.Id)
                .ToList());
            foreach (TimelineEvent timelineEvent in Events)
            {
                // Only events whose stored position is (0, 0) get a grid slot, based on their
                // place in the loaded order.
                EnsureNodePosition(timelineEvent);
                SyncDisplayPosition(timelineEvent);
                timelineEvent.PropertyChanged += IsChanged;
            }

            // Adding, removing or moving items can change the extents, so the canvas size is
            // raised again.
            Events.CollectionChanged += (_, _) =>
            {
                OnPropertyChanged(nameof(CanvasWidth));
                OnPropertyChanged(nameof(CanvasHeight));
            };

            List<TimelineEventLink> links = context.TimelineEventLinks.AsNoTracking()
                .Where(i => i.BookId == book.Id)
                .ToList();
            // Links whose source or target event is not in Events produce null and are dropped
            // here, though they stay in the database.
            Connections = new ObservableCollection<TimelineConnectionViewModel>(links
                .Select(CreateConnectionViewModel)
                .Where(i => i != null)
                .Cast<TimelineConnectionViewModel>());
        }
    }

    [RelayCommand]
    private void AddEvent()
    {
        // Both orders go one past the current maximum, starting at 1 for an empty timeline.
        int narrationOrder = Events.Count == 0 ? 1 : Events.Max(i => i.NarrationOrder) + 1;
        int chronologyOrder = Events.Count == 0 ? 1 : Events.Max(i => i.ChronologyOrder) + 1;
        int index = Events.Count;
        // The new node takes the next cell of a four-column grid, 240 apart across and 150 down; a
        // sixth event (index 5) lands at (300, 210).
        TimelineEvent timelineEvent = new()
        {
            BookId = book.Id,
            ChronologyOrder = chronologyOrder,
            NarrationOrder = narrationOrder,
            NodeX = 60 + index % 4 * 240,
            NodeY = 60 + index / 4 * 150,
            DisplayNodeX = 60 + index % 4 * 240,
            DisplayNodeY = 60 + index / 4 * 150
        };
        using (FlakeContext context = dbContextFactory.CreateDbContext())
        {
            context.TimelineEvents.Add(timelineEvent);
            // Saved before it joins Events, so its Id is set before any connection can point at
            // it.
            context.SaveChanges();
            timelineEvent.PropertyChanged += IsChanged;
            Events.Add(timelineEvent);
            SelectedEvent = timelineEvent;
        }
    }

    [RelayCommand]
    private void RemoveEvent()
    {
        if (SelectedEvent == null)
        {
            return;
        }

        TimelineEvent eventToRemove = SelectedEvent;
        eventToRemove.PropertyChanged -= IsChanged;
        Events?.Remove(eventToRemove);
        // Connections touching the event are copied to a list first because the loop removes from
        // the collection it filters.
        foreach (TimelineConnectionViewModel connection in Connections.Where(i =>
                     i.Link.FromEventId == eventToRemove.Id || i.Link.ToEventId == eventToRemove.Id).ToList())
        {
            if (SelectedConnection == connection)
            {
                SelectConnection(null);
            }
            connection.Detach();
            Connections.Remove(connection);
        }

        using FlakeContext context = dbContextFactory.CreateDbContext();
        // Links in both directions are deleted in the same SaveChanges as the event; Remove
        // attaches the untracked event so it can be deleted.
        context.TimelineEventLinks.RemoveRange(context.TimelineEventLinks.Where(i =>
            i.BookId == book.Id && (i.FromEventId == eventToRemove.Id || i.ToEventId == eventToRemove.Id)));
        context.TimelineEvents.Remove(eventToRemove);
        context.SaveChanges();
        SelectedEvent = null;
        SelectConnection(null);
    }

    [RelayCommand]
    private void ShowByChronology()
    {
        ApplyVisualOrder(TimelineLinkType.Chronology);
    }

    [RelayCommand]
    private void ShowByNarration()
    {
        ApplyVisualOrder(TimelineLinkType.Narration);
    }

    [RelayCommand]
    private void ShowFreeLayout()
    {
        foreach (TimelineEvent timelineEvent in Events)
        {
            SyncDisplayPosition(timelineEvent);
        }
        // Stored coordinates come back as the display position and the list returns to narration
        // order.
        ReorderEvents(Events.OrderBy(i => i.NarrationOrder).ThenBy(i => i.ChronologyOrder).ThenBy(i => i.Id).ToList());
        isVisualLayoutActive = false;
    }

    [RelayCommand]
    private void ZoomIn()
    {
        ChangeZoom(0.1);
    }

    [RelayCommand]
    private void ZoomOut()
    {
        ChangeZoom(-0.1);
    }

    [RelayCommand]
    private void ResetZoom()
    {
        Zoom = 1;
    }

    public void ChangeZoom(double delta)
    {
        // Rounds to one decimal and clamps to 0.4–2.5; at 2.5 zooming in yields 2.6, clamped back
        // to 2.5.
        Zoom = Math.Clamp(Math.Round((Zoom + delta) * 10) / 10, 0.4, 2.5);
    }

    [RelayCommand(CanExecute = nameof(CanRemoveConnection))]
    private void RemoveConnection()
    {
        if (SelectedConnection == null)
        {
            return;
        }

        TimelineConnectionViewModel connection = SelectedConnection;
        connection.Detach();
        Connections.Remove(connection);
        using FlakeContext context = dbContextFactory.CreateDbContext();
        // The link object is untracked here, so Remove attaches it and marks it for deletion.
        context.TimelineEventLinks.Remove(connection.Link);
        context.SaveChanges();
        SelectConnection(null);
    }

    private bool CanRemoveConnection()
    {
        return SelectedConnection != null;
    }

    /// <summary>
    /// Keeps IsSelected true on at most the selected connection and refreshes the remove command's
    /// availability; selecting the current connection again does nothing.
    /// </summary>
    public void SelectConnection(TimelineConnectionViewModel? connection)
    {
        if (SelectedConnection == connection)
        {
            return;
        }
        if (SelectedConnection != null)
        {
            SelectedConnection.IsSelected = false;
        }
        SelectedConnection = connection;
        if (SelectedConnection != null)
        {
            SelectedConnection.IsSelected = true;
        }

        RemoveConnectionCommand.NotifyCanExecuteChanged();
    }

    public void BeginMoveNode()
    {
        isMovingNode = true;
    }

    public void MoveNode(TimelineEvent timelineEvent, double x, double y)
    {
        // In a visual layout only the shown position moves, and IsChanged does not save display
        // coordinates, so the drag is lost when the layout changes.
        if (isVisualLayoutActive)
        {
            timelineEvent.DisplayNodeX = Math.Max(0, x);
            timelineEvent.DisplayNodeY = Math.Max(0, y);
        }
        else
        {
            timelineEvent.NodeX = Math.Max(0, x);
            timelineEvent.NodeY = Math.Max(0, y);
            // Mirrors the stored position so the node follows the pointer on screen.
            SyncDisplayPosition(timelineEvent);
        }
    }

    public void EndMoveNode(TimelineEvent timelineEvent)
    {
        isMovingNode = false;
        if (!isVisualLayoutActive)
        {
            SaveEvent(timelineEvent);
        }
    }

    public void AddConnection(TimelineEvent fromEvent, TimelineEvent toEvent, TimelineLinkType linkType)
    {
        if (fromEvent.Id == toEvent.Id)
        {
            return;
        }

        // Each event keeps at most one outgoing link per type, whatever its target; connecting A
        // to C when A already links to B by that type replaces A→B.
        TimelineConnectionViewModel? existingConnection = Connections.FirstOrDefault(i =>
            i.Link.FromEventId == fromEvent.Id && i.Link.LinkType == linkType);
        using (FlakeContext context = dbContextFactory.CreateDbContext())
        {
            if (existingConnection != null)
            {
                if (SelectedConnection == existingConnection)
                {
                    SelectConnection(null);
                }
                existingConnection.Detach();
                Connections.Remove(existingConnection);
                // Deleting the old link and adding the new one share one SaveChanges.
                context.TimelineEventLinks.Remove(existingConnection.Link);
            }

            TimelineEventLink link = new()
            {
                BookId = book.Id,
                FromEventId = fromEvent.Id,
                ToEventId = toEvent.Id,
                LinkType = linkType
            };
            context.TimelineEventLinks.Add(link);
            context.SaveChanges();

            TimelineConnectionViewModel connection = new(link, fromEvent, toEvent);
            Connections.Add(connection);
            SelectConnection(connection);
            // Renumbers both orders across all events and saves them, since any new link can
            // reshape a chain.
            RecalculateLegacyOrders();
        }
    }

    private TimelineConnectionViewModel? CreateConnectionViewModel(TimelineEventLink link)
    {
        TimelineEvent? fromEvent = Events?.FirstOrDefault(i => i.Id == link.FromEventId);
        TimelineEvent? toEvent = Events?.FirstOrDefault(i => i.Id == link.ToEventId);
        if (fromEvent != null && toEvent != null)
        {
            return new TimelineConnectionViewModel(link, fromEvent, toEvent);
        }

        return null;
    }

    private void EnsureNodePosition(TimelineEvent timelineEvent)
    {
        if (timelineEvent.NodeX != 0 || timelineEvent.NodeY != 0)
        {
            return;
        }

        // Events is assigned before this is called from the constructor, so the index is the load
        // position.
        int index = Events!.IndexOf(timelineEvent);
        timelineEvent.NodeX = 60 + index % 4 * 240;
        timelineEvent.NodeY = 60 + index / 4 * 150;
    }

    private void ApplyVisualOrder(TimelineLinkType linkType)
    {
        List<TimelineEvent> orderedEvents = BuildOrderedEvents(linkType);
        ReorderEvents(orderedEvents);
        ArrangeDisplayNodes(orderedEvents);
        isVisualLayoutActive = true;
    }

    /// <summary>
    /// Orders events along chains of one link type: first each chain from an event that is not a
    /// target, by legacy order then Id, then any event still unvisited.
    /// </summary>
    private List<TimelineEvent> BuildOrderedEvents(TimelineLinkType linkType)
    {
        // Only the first connection per source is followed when several share a source.
        Dictionary<int, TimelineConnectionViewModel?> outgoingConnections = Connections
            .Where(i => i.Link.LinkType == linkType)
            .GroupBy(i => i.Link.FromEventId)
            .ToDictionary(i => i.Key, i => i.First());
        HashSet<int> targetIds = outgoingConnections.Values.Select(i => i.Link.ToEventId).ToHashSet();
        List<TimelineEvent> result = [];
        HashSet<int> visitedIds = [];

        // Визуальная раскладка здесь лишь превращает связи в упорядоченный список от начала каждой цепочки до её конца.
        foreach (TimelineEvent startEvent in Events!
                     .Where(i => !targetIds.Contains(i.Id))
                     .OrderBy(i => GetLegacyOrder(i, linkType))
                     .ThenBy(i => i.Id))
        {
            // With links A→B and B→C plus an unlinked D, the starts are A and D, giving A, B, C,
            // D.
            AddVisualChain(startEvent, outgoingConnections, visitedIds, result);
        }
        // События, не входящие ни в одну цепочку, добавляются в конец в прежнем порядке.
        foreach (TimelineEvent startEvent in Events
                     .OrderBy(i => GetLegacyOrder(i, linkType))
                     .ThenBy(i => i.Id))
        {
            // Reaches events that no start leads to, such as members of a cycle where every event
            // is a target; visited events are skipped.
            AddVisualChain(startEvent, outgoingConnections, visitedIds, result);
        }

        return result;
    }

    private void AddVisualChain(TimelineEvent? startEvent,
        Dictionary<int, TimelineConnectionViewModel?> outgoingConnections, HashSet<int> visitedIds,
        List<TimelineEvent> result)
    {
        // visitedIds.Add returns false for an event already placed, ending the walk so a cycle
        // cannot loop forever.
        for (TimelineEvent? current = startEvent;
             current != null && visitedIds.Add(current.Id);
             current = outgoingConnections.TryGetValue(current.Id, out TimelineConnectionViewModel? connection)
                 ? Events!.FirstOrDefault(i => i.Id == connection.Link.ToEventId)
                 : null)
        {
            result.Add(current);
        }
    }

    /// <summary>
    /// Each pass fixes one index from the front; when the list holds every event, Events ends in
    /// exactly that order, and each Move raises CollectionChanged.
    /// </summary>
    private void ReorderEvents(IReadOnlyList<TimelineEvent> orderedEvents)
    {
        for (int targetIndex = 0; targetIndex < orderedEvents.Count; targetIndex++)
        {
            TimelineEvent timelineEvent = orderedEvents[targetIndex];
            int currentIndex = Events!.IndexOf(timelineEvent);
            if (currentIndex >= 0 && currentIndex != targetIndex)
            {
                Events.Move(currentIndex, targetIndex);
            }
        }
    }

    /// <summary>
    /// Lays the ordered events on a five-column grid 250 apart across and 150 down; index 7 lands
    /// at (560, 210).
    /// </summary>
    private static void ArrangeDisplayNodes(IReadOnlyList<TimelineEvent> orderedEvents)
    {
        for (int index = 0; index < orderedEvents.Count; index++)
        {
            TimelineEvent timelineEvent = orderedEvents[index];
            timelineEvent.DisplayNodeX = 60 + index % 5 * 250;
            timelineEvent.DisplayNodeY = 60 + index / 5 * 150;
        }
    }

    private static int GetLegacyOrder(TimelineEvent timelineEvent, TimelineLinkType linkType)
    {
        // Any type other than Narration reads the chronology order.
        return linkType == TimelineLinkType.Narration
            ? timelineEvent.NarrationOrder
            : timelineEvent.ChronologyOrder;
    }

    private static void SyncDisplayPosition(TimelineEvent timelineEvent)
    {
        timelineEvent.DisplayNodeX = timelineEvent.NodeX;
        timelineEvent.DisplayNodeY = timelineEvent.NodeY;
    }

    private void RecalculateLegacyOrders()
    {
        ApplyOrderFromLinks(TimelineLinkType.Narration);
        ApplyOrderFromLinks(TimelineLinkType.Chronology);
        using FlakeContext context = dbContextFactory.CreateDbContext();
        // Update marks every event as modified, so all of them are written, changed or not.
        foreach (TimelineEvent timelineEvent in Events)
        {
            context.TimelineEvents.Update(timelineEvent);
        }
        context.SaveChanges();
    }

    /// <summary>
    /// Rewrites one order field for every event: chain members numbered from 1 along their links,
    /// then the rest by Id. With A→B and an unlinked C, A gets 1, B 2 and C 3.
    /// </summary>
    private void ApplyOrderFromLinks(TimelineLinkType linkType)
    {
        HashSet<int> targetIds = Connections.Where(i => i.Link.LinkType == linkType)
            .Select(i => i.Link.ToEventId).ToHashSet();
        // Находим начальные события и нумеруем заново с 1 в порядке следования связей.
        HashSet<int> visitedIds = [];
        int order = 1;
        // A head must have an outgoing link of this type and no incoming one, so lone events are
        // left for the orphan pass.
        foreach (TimelineEvent head in Events.Where(i => !targetIds.Contains(i.Id) && Connections.Any(c =>
                     c.Link.LinkType == linkType && c.Link.FromEventId == i.Id))
                     .OrderBy(i => GetLegacyOrder(i, linkType)).ThenBy(i => i.Id))
        {
            TimelineEvent? current = head;
            while (current != null && visitedIds.Add(current.Id))
            {
                SetLegacyOrder(current, linkType, order++);
                TimelineConnectionViewModel? nextConnection = Connections.FirstOrDefault(i =>
                    i.Link.LinkType == linkType && i.Link.FromEventId == current.Id);
                current = nextConnection == null ? null : Events.FirstOrDefault(i => i.Id == nextConnection.Link.ToEventId);
            }
        }

        // События, не связанные с другими, добавляются в конец по порядку идентификаторов.
        foreach (TimelineEvent orphan in Events.Where(i => !visitedIds.Contains(i.Id)).OrderBy(i => i.Id))
        {
            SetLegacyOrder(orphan, linkType, order++);
        }
    }

    private static void SetLegacyOrder(TimelineEvent timelineEvent, TimelineLinkType linkType, int order)
    {
        if (linkType == TimelineLinkType.Narration)
        {
            timelineEvent.NarrationOrder = order;
        }
        else
        {
            timelineEvent.ChronologyOrder = order;
        }
    }

    private void IsChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not TimelineEvent timelineEvent)
        {
            return;
        }
        // Display coordinates are not persisted; they only change the canvas size.
        if (e.PropertyName is nameof(TimelineEvent.DisplayNodeX) or nameof(TimelineEvent.DisplayNodeY))
        {
            OnPropertyChanged(nameof(CanvasWidth));
            OnPropertyChanged(nameof(CanvasHeight));
            return;
        }
        // During a drag, stored coordinate changes wait for EndMoveNode; any other property change
        // is saved at once.
        if (isMovingNode && e.PropertyName is nameof(TimelineEvent.NodeX) or nameof(TimelineEvent.NodeY))
        {
            return;
        }

        SaveEvent(timelineEvent);
    }

    /// <summary>
    /// Each save uses a fresh context; Update attaches the untracked event and writes all of its
    /// columns.
    /// </summary>
    private void SaveEvent(TimelineEvent timelineEvent)
    {
        using FlakeContext context = dbContextFactory.CreateDbContext();
        context.TimelineEvents.Update(timelineEvent);
        context.SaveChanges();
    }
}
