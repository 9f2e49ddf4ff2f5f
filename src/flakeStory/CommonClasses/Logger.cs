namespace CommonClasses;

/// <summary>
/// Журнал ошибок в папке данных программы
/// </summary>
public static class Logger
{
    public static void Log(string message)
    {
        File.AppendAllText(Path.Combine(InstalledDataStorage.DataPath, "log.txt"),
            $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
    }
}
