/*
 * Reads the single settings row untracked and hooks its PropertyChanged, so every change is saved
 * at once through a fresh context.
 */
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace flakeStory.Services;

public class SettingsService
{
    private readonly IDbContextFactory<FlakeContext> dbContextFactory;

    public SettingsService(IDbContextFactory<FlakeContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }
    /// <summary>
    /// Единственная строка настроек; каждое её изменение сохраняется
    /// </summary>
    public Settings GetSetting()
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        // First throws when the table is empty; the seeder adds a row when none exists. Each call
        // returns a new object with its own save handler.
        var settings = dbContext.Settings.AsNoTracking().First();
        settings.PropertyChanged += (_, _) =>
        {
            using var context = dbContextFactory.CreateDbContext();
            context.Settings.Update(settings);
            context.SaveChanges();
        };
        return settings;
    }
}
