using System.Windows.Media.Effects;

namespace flakeStory;

/// <summary>
/// Эффекты главного окна, пока поверх него открыт диалог
/// </summary>
public static class UIHelper
{
    public static void SetBlur()
    {
        System.Windows.Application.Current.MainWindow.Effect = new BlurEffect() { Radius = 8 };
    }

    public static void ClearEffect()
    {
        System.Windows.Application.Current.MainWindow.Effect = null;
    }
}
