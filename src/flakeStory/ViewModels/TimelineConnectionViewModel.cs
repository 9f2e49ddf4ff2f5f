/*
 * Draws and styles the connector between two timeline events: a cubic Bézier path from the right
 * edge of the source node to the left edge of the target node. Each end sits at a vertical anchor
 * chosen by link type. The constructor subscribes to both events' change notifications, so the
 * path is re-announced whenever either node moves. Detach must be called when the connection is
 * discarded to remove those handlers.
 */
using flakeStory.Models;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace flakeStory.ViewModels;

public sealed class TimelineConnectionViewModel : INotifyPropertyChanged
{
    public const double NodeWidth = 190;
    private const double NarrationAnchorY = 17;
    private const double ChronologyAnchorY = 73;
    private bool isSelected;

    public TimelineConnectionViewModel(
        TimelineEventLink link,
        TimelineEvent fromEvent,
        TimelineEvent toEvent)
    {
        Link = link;
        FromEvent = fromEvent;
        ToEvent = toEvent;

        // These subscriptions let both events hold a reference to this object until Detach runs.
        FromEvent.PropertyChanged += EventPropertyChanged;
        ToEvent.PropertyChanged += EventPropertyChanged;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public TimelineEventLink Link { get; }
    public TimelineEvent FromEvent { get; }
    public TimelineEvent ToEvent { get; }

    public bool IsSelected
    {
        get => isSelected;
        set
        {
            if (isSelected == value)
            {
                return;
            }

            isSelected = value;
            // StrokeThickness, Opacity and ZIndex are computed from the selection flag, so their
            // change notifications are raised here too; otherwise bindings would keep the old
            // look.
            OnPropertyChanged(nameof(IsSelected));
            OnPropertyChanged(nameof(StrokeThickness));
            OnPropertyChanged(nameof(Opacity));
            OnPropertyChanged(nameof(ZIndex));
        }
    }

    /// <summary>
    /// A new brush is built on each read. Narration links get the first colour and every other link
    /// type gets the second.
    /// </summary>
    public Brush Stroke => Link.LinkType == TimelineLinkType.Narration
        ? new SolidColorBrush(Color.FromRgb(242, 201, 76))
        : new SolidColorBrush(Color.FromRgb(38, 213, 190));

    public double StrokeThickness => IsSelected ? 5 : 2;
    public double Opacity => IsSelected ? 1 : 0.78;
    public int ZIndex => IsSelected ? 10 : 0;

    public string Caption => Link.LinkType == TimelineLinkType.Narration
        ? "Повествовательная связь"
        : "Хронологическая связь";

    public Geometry PathData
    {
        get
        {
            var anchorY = GetAnchorY(Link.LinkType);
            var fromX = FromEvent.DisplayNodeX + NodeWidth;
            var fromY = FromEvent.DisplayNodeY + anchorY;
            var toX = ToEvent.DisplayNodeX;
            var toY = ToEvent.DisplayNodeY + anchorY;
            // For example, a source node at X 110 gives fromX 300. A target at X 500 gives offset
            // 100. A target at X 350 gives 25, which is raised to the 80 minimum. Both control
            // points share the Y of their endpoints, so the curve leaves and enters horizontally.
            var offset = Math.Max(80, Math.Abs(toX - fromX) / 2);
            // Invariant culture keeps a dot as the decimal separator, so Geometry.Parse reads the
            // numbers the same way under any locale.
            return Geometry.Parse(string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "M {0} {1} C {2} {3}, {4} {5}, {6} {7}",
                fromX,
                fromY,
                fromX + offset,
                fromY,
                toX - offset,
                toY,
                toX,
                toY));
        }
    }

    public static double GetAnchorY(TimelineLinkType linkType)
        => linkType == TimelineLinkType.Narration ? NarrationAnchorY : ChronologyAnchorY;

    public void Detach()
    {
        FromEvent.PropertyChanged -= EventPropertyChanged;
        ToEvent.PropertyChanged -= EventPropertyChanged;
    }

    private void EventPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only node position changes affect the path, so other property changes are ignored.
        if (e.PropertyName is nameof(TimelineEvent.DisplayNodeX) or nameof(TimelineEvent.DisplayNodeY))
        {
            OnPropertyChanged(nameof(PathData));
        }
    }

    private void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
