using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace flakeStory.Pages;

/// <summary>
/// Обложка книги: относительный путь (./pictures/...) превращается в картинку с полным путём
/// </summary>
public class CoverConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is string path && File.Exists(path) ? new BitmapImage(new Uri(Path.GetFullPath(path))) : null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
