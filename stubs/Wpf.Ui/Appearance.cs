// Stand-in for WPF-UI (Wpf.Ui), written for flakeStory: only what the project calls, plain WPF look.
using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Appearance;

namespace Wpf.Ui.Appearance
{
    public enum ApplicationTheme { Unknown, Dark, Light, HighContrast }

    public static class ApplicationAccentColorManager
    {
        public static void Apply(Color systemAccent, Color primaryAccent, Color secondaryAccent, Color tertiaryAccent)
        {
            if (Application.Current?.Resources is not { } resources) return;
            (string Key, Color Color)[] colors = [("SystemAccentColor", systemAccent), ("SystemAccentColorPrimary", primaryAccent),
                ("SystemAccentColorSecondary", secondaryAccent), ("SystemAccentColorTertiary", tertiaryAccent)];
            foreach (var (key, color) in colors)
            {
                resources[key] = color;
                resources[key + "Brush"] = new SolidColorBrush(color);
            }
        }
    }
}

namespace Wpf.Ui.Markup
{
    public class ThemesDictionary : ResourceDictionary
    {
        /// <summary>
        /// Setting Theme loads no resources in this stub, unlike WPF-UI, whose ThemesDictionary
        /// merges in the chosen theme.
        /// </summary>
        public ApplicationTheme Theme { get; set; }
    }

    public class ControlsDictionary : ResourceDictionary { }
}
