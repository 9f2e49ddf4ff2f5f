using flakeStory;
using Velopack;

namespace flakeStory;

/// <summary>
/// Provides the main entry point for the application.
/// </summary>
internal static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [System.STAThreadAttribute()]
    private static void Main()
    {
        // Must run first in Main. Auto-apply is off, so downloaded updates are not installed at
        // startup.
        VelopackApp.Build()
            .SetAutoApplyOnStartup(false)
            .Run();

        flakeStory.App app = new();
        app.InitializeComponent();
        app.Run();
    }
}
