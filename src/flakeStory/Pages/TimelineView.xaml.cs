/*
 * Turns mouse input on the timeline canvas into calls on the TimelineViewModel taken from
 * DataContext. Pressing on a node starts drawing a link when the element hit carries a
 * TimelineLinkType in its Tag, and starts a drag otherwise. In both cases the surface captures the
 * mouse, so move and release still arrive here. Release either ends the move or adds a connection
 * to the node under the pointer, then clears both modes.
 */
using flakeStory.Models;
using flakeStory.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace flakeStory.Pages;

/// <summary>
/// Хронология книги: события на холсте, их перемещение и связи
/// </summary>
public partial class TimelineView : UserControl
{
    private TimelineEvent? movingEvent;
    private TimelineEvent? linkFrom;
    private TimelineLinkType linkType;
    /// <summary>
    /// The pointer position minus the node position at the press. A press at (130, 45) on a node at
    /// (100, 40) gives (30, 5), so the node keeps that offset under the pointer while it is
    /// dragged.
    /// </summary>
    private Point grabOffset;

    public TimelineView()
    {
        InitializeComponent();
    }

    private TimelineViewModel? ViewModel => DataContext as TimelineViewModel;

    private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (ViewModel == null || !Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) { return; }
        // Each wheel notch with Ctrl held changes the zoom by a fixed 0.1, whatever the size of
        // Delta, and marking the event handled stops further handling of that wheel turn.
        ViewModel.ChangeZoom(e.Delta > 0 ? 0.1 : -0.1);
        e.Handled = true;
    }

    private void OnConnectionMouseDown(object sender, MouseButtonEventArgs e)
    {
        ViewModel?.SelectConnection((TimelineConnectionViewModel)((FrameworkElement)sender).DataContext);
        e.Handled = true;
    }

    private void OnNodeMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (ViewModel == null || ((FrameworkElement)sender).DataContext is not TimelineEvent timelineEvent) { return; }
        Point point = e.GetPosition(Surface);
        if (e.OriginalSource is FrameworkElement { Tag: TimelineLinkType type })
        {
            linkFrom = timelineEvent;
            linkType = type;
            // The preview starts as a zero-length line at this link type's anchor on the node's
            // right edge; mouse moves then stretch its far end.
            LinkPreview.X1 = LinkPreview.X2 = timelineEvent.DisplayNodeX + TimelineConnectionViewModel.NodeWidth;
            LinkPreview.Y1 = LinkPreview.Y2 = timelineEvent.DisplayNodeY + TimelineConnectionViewModel.GetAnchorY(type);
            LinkPreview.Visibility = Visibility.Visible;
        }
        else
        {
            ViewModel.SelectedEvent = timelineEvent;
            movingEvent = timelineEvent;
            grabOffset = new Point(point.X - timelineEvent.DisplayNodeX, point.Y - timelineEvent.DisplayNodeY);
            ViewModel.BeginMoveNode();
        }
        Surface.CaptureMouse();
        e.Handled = true;
    }

    private void OnSurfaceMouseMove(object sender, MouseEventArgs e)
    {
        Point point = e.GetPosition(Surface);
        if (movingEvent != null)
        {
            ViewModel?.MoveNode(movingEvent, point.X - grabOffset.X, point.Y - grabOffset.Y);
        }
        else if (linkFrom != null)
        {
            LinkPreview.X2 = point.X;
            LinkPreview.Y2 = point.Y;
        }
    }

    private void OnSurfaceMouseUp(object sender, MouseButtonEventArgs e)
    {
        if (movingEvent != null)
        {
            ViewModel?.EndMoveNode(movingEvent);
        }
        else if (linkFrom != null
                 && Surface.InputHitTest(e.GetPosition(Surface)) is FrameworkElement { DataContext: TimelineEvent target })
        {
            ViewModel?.AddConnection(linkFrom, target, linkType);
        }
        movingEvent = null;
        linkFrom = null;
        LinkPreview.Visibility = Visibility.Collapsed;
        Surface.ReleaseMouseCapture();
    }
}
