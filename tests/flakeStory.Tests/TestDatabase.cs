using flakeStory.Migrations.Seeders;
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace flakeStory.Tests;

/// <summary>
/// A fresh data folder as the current directory, the database made as MainWindow makes it,
/// and the context factory as App registers it.
/// </summary>
public abstract class TestDatabase : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor, so this captures the directory before it
    /// changes.
    /// </summary>
    private readonly string previousDirectory = Environment.CurrentDirectory;
    protected readonly string Folder = Directory.CreateTempSubdirectory("flakeStory").FullName;
    protected readonly IDbContextFactory<FlakeContext> Factory;

    protected TestDatabase()
    {
        // Set before any context exists, so relative paths land in the temp folder. It is
        // process-wide, hence test parallelization is off.
        Environment.CurrentDirectory = Folder;
        StartDatabase();
        Factory = new ServiceCollection()
            .AddDbContextFactory<FlakeContext>((Action<DbContextOptionsBuilder>?)null, ServiceLifetime.Singleton)
            .BuildServiceProvider()
            .GetRequiredService<IDbContextFactory<FlakeContext>>();
    }

    protected static void StartDatabase()
    {
        using FlakeContext context = new();
        context.Database.Migrate();
        BaseSeed.Seed(context);
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = previousDirectory;
        // Pooled connections can keep the database file open and make the delete fail.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(Folder, true);
    }
}
