using flakeStory.Models;
using flakeStory.Services;
using Microsoft.EntityFrameworkCore;

namespace flakeStory.Tests;

public class StartupTests : TestDatabase
{
    [Fact]
    public void SecondStartKeepsDataAndSeedsOnce()
    {
        using (FlakeContext context = new())
        {
            context.Books.Add(new Book());
            context.SaveChanges();
        }
        // Migrates and seeds again over the file the constructor already made, as a second start
        // would.
        StartDatabase();

        using FlakeContext check = new();
        // SqlQueryRaw of a scalar type reads the column named Value, hence the alias.
        var tables = check.Database.SqlQueryRaw<string>("SELECT name AS Value FROM sqlite_master WHERE type = 'table'").ToList();
        Assert.All(check.Model.GetEntityTypes(), i => Assert.Contains(i.GetTableName(), tables));
        Assert.Single(check.Settings);
        Assert.Single(check.Books);
        // Sorted, since the query promises no row order.
        Assert.Equal(["Возлюбленный", "Враг", "Друг", "Родственник"], check.RelationTypes.Select(i => i.Name).OrderBy(i => i));
    }

    [Fact]
    public void PictureCleanupKeepsEveryBooksCover()
    {
        Directory.CreateDirectory("pictures");
        foreach (string name in new[] { "open.jpg", "done.jpg", "unused.jpg" })
        {
            File.WriteAllText(Path.Combine("pictures", name), "");
        }
        using (FlakeContext context = new())
        {
            // The third book has no cover, so cleanup also meets an empty Cover.
            context.Books.AddRange(
                new Book() { Cover = Path.Combine(".", "pictures", "open.jpg") },
                new Book() { Cover = Path.Combine(".", "pictures", "done.jpg"), IsCompleted = true },
                new Book());
            context.SaveChanges();
        }

        using (FlakeContext context = new())
        {
            if (Directory.Exists("pictures"))
                FilesClearingService.ClearPictures(new(context.Books.AsNoTracking().ToList()));
        }

        // Only the file no book refers to goes; the completed book's cover stays too.
        Assert.Equal(["done.jpg", "open.jpg"], Directory.GetFiles("pictures").Select(Path.GetFileName).Order());
    }
}
