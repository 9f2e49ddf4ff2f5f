/*
 * Keeps relationship types and relations in the database, opening a short-lived context from the
 * factory for each call. GetRelationshipTypes loads the types once, untracked, into a cached
 * observable collection and hooks every loaded type; CreateNewType hooks the type it inserts but
 * does not put it in that collection. After that, each property change of a hooked type is written
 * back at once. Its IsReadyToDelete event deletes the row and drops the type from the cached
 * collection.
 */
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace flakeStory.Services;

public class RelationsService
{
    /// <summary>
    /// Null until the first GetRelationshipTypes call; later calls return this same instance, so
    /// every binding shares one list.
    /// </summary>
    private ObservableCollection<RelationshipType>? relationshipTypes;
    private readonly IDbContextFactory<FlakeContext> dbContextFactory;

    public RelationsService(IDbContextFactory<FlakeContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }
    public ObservableCollection<RelationshipType> GetRelationshipTypes()
    {
        if (relationshipTypes == null)
        {
            using var dbContext = dbContextFactory.CreateDbContext();
            // AsNoTracking leaves the loaded types detached, which lets a later fresh context
            // attach them through Update or Remove without clashing with this context.
            relationshipTypes = new ObservableCollection<RelationshipType>(dbContext.RelationTypes.AsNoTracking().ToList());
            foreach (var type in relationshipTypes)
            {
                Subscribe(type);
            }
        }
        return relationshipTypes;
    }
    public RelationshipType CreateNewType()
    {
        var type = new RelationshipType() { Name = "Новый тип" };
        using var dbContext = dbContextFactory.CreateDbContext();
        dbContext.RelationTypes.Add(type);
        dbContext.SaveChanges();
        Subscribe(type);
        return type;
    }
    public void AddRelation(Relationship relationship)
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        dbContext.Relations.Add(relationship);
        dbContext.SaveChanges();
    }
    private void Subscribe(RelationshipType type)
    {
        // Every change of any property triggers a full save of that type, because Update marks all
        // of its columns as modified.
        type.PropertyChanged += IsTypeChanged;
        type.IsReadyToDelete += DeleteType;
    }
    private void IsTypeChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not RelationshipType type) { return; }
        using var dbContext = dbContextFactory.CreateDbContext();
        dbContext.RelationTypes.Update(type);
        dbContext.SaveChanges();
    }
    private void DeleteType(RelationshipType type)
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        dbContext.RelationTypes.Remove(type);
        dbContext.SaveChanges();
        type.PropertyChanged -= IsTypeChanged;
        // The null check covers a delete that comes before the cache was ever loaded; the save
        // above has already run by then.
        relationshipTypes?.Remove(type);
    }
}
