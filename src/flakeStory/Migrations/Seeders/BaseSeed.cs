/*
 * Fills an empty database with a settings row and four default relationship types. Each part is
 * added only when its table has no rows, so running the seeder again adds nothing, and one
 * SaveChanges writes both parts.
 */
using flakeStory.Models;

namespace flakeStory.Migrations.Seeders;

/// <summary>
/// Начальные данные: строка настроек и типы отношений по умолчанию
/// </summary>
public static class BaseSeed
{
    public static void Seed(FlakeContext context)
    {
        if (!context.Settings.Any())
        {
            context.Settings.Add(new Settings());
        }
        if (!context.RelationTypes.Any())
        {
            context.RelationTypes.AddRange(
                new RelationshipType() { Name = "Друг", Color = "#2E7D32" },
                new RelationshipType() { Name = "Враг", Color = "#C62828" },
                new RelationshipType() { Name = "Родственник", Color = "#1565C0" },
                new RelationshipType() { Name = "Возлюбленный", Color = "#AD1457" });
        }
        context.SaveChanges();
    }
}
