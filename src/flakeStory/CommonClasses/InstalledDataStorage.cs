namespace CommonClasses;

/// <summary>
/// Папка данных программы для текущего пользователя: база, картинки и журнал.
/// Папку установленной копии каждое обновление заменяет, поэтому данные хранятся отдельно.
/// </summary>
public static class InstalledDataStorage
{
    public static string DataPath { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "flakeStoryData");

    public static void Initialize()
    {
        Directory.CreateDirectory(DataPath);
        Environment.CurrentDirectory = DataPath;
    }
}
