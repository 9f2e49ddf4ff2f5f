/*
 * Entity Framework Core context over a SQLite file named base.db in a Base folder under the
 * current directory. Both constructors compute that path and create the folder. SQLite and
 * lazy-loading proxies are applied only when no options were supplied from outside.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace flakeStory.Models;

public class FlakeContext : DbContext
{

    public DbSet<Book> Books { get; set; }
    public DbSet<Character> Characters { get; set; }
    public DbSet<Gallery> Gallery { get; set; }
    public DbSet<Note> Notes { get; set; }
    public DbSet<Relationship> Relations { get; set; }
    public DbSet<RelationshipType> RelationTypes { get; set; }
    public DbSet<Scene> Scenes { get; set; }
    public DbSet<Settings> Settings { get; set; }
    public DbSet<TimelineEvent> TimelineEvents { get; set; }
    public DbSet<TimelineEventLink> TimelineEventLinks { get; set; }

    public string DbPath { get; }
    public FlakeContext()
    {
        DbPath = CreateDbPath();
    }

    public FlakeContext(DbContextOptions<FlakeContext> options) : base(options)
    {
        DbPath = CreateDbPath();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Each combination of book, source event and link type may appear once, so saving a
        // duplicate link fails at the database.
        modelBuilder.Entity<TimelineEventLink>()
            .HasIndex(i => new { i.BookId, i.FromEventId, i.LinkType })
            .IsUnique();
    }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        if (!options.IsConfigured)
        {
            // Lazy loading skips non-virtual navigation properties, so these stay unloaded unless
            // included explicitly.
            options.UseSqlite($"Data Source={DbPath}").UseLazyLoadingProxies(o => o.IgnoreNonVirtualNavigations());
        }
    }

    private static string CreateDbPath()
    {
        // The folder must exist before SQLite can create the database file inside it.
        var path = System.IO.Path.Join(Environment.CurrentDirectory, "Base");

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return System.IO.Path.Join(path, "base.db");
    }
}
