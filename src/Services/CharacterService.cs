/*
 * Turns a book's characters into CharacterDTO objects, each with its outgoing relationships, and
 * keeps those objects in sync with the database. A private cache holds the DTOs. GetCharacters
 * fills it, and GetCharacter adds to it on a miss. Each cached DTO has IsCharacterChanged on
 * PropertyChanged; it copies the name, the text fields, and the JSON of appearance and personality
 * back to the row, and sets the book's UpdatedAt. Each relationship's IsReadyToDelete event goes
 * to DeleteRelations, which removes the row, clears the mutual flag on the reverse relation and
 * reloads the list. Every call uses its own short-lived context.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using flakeStory.DTO;
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace flakeStory.Services;

public class CharacterService
{
    /// <summary>
    /// GetCharacters replaces this cache with a new collection for the given book, and GetCharacter
    /// appends to it on a cache miss.
    /// </summary>
    private ObservableCollection<CharacterDTO> characters = [];
    private readonly IDbContextFactory<FlakeContext> dbContextFactory;

    public CharacterService(IDbContextFactory<FlakeContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }
    /// <summary>
    /// Returns the cached DTO when one matches. Otherwise it loads the row, maps it, caches it and
    /// subscribes it. If no row has this id, it returns null.
    /// </summary>
    public CharacterDTO GetCharacter(int ID)
    {
        var character = characters.FirstOrDefault(i => i.Id == ID);
        if(character == null)
        {
            using var dbContext = dbContextFactory.CreateDbContext();
            var dbCharacter = dbContext.Characters.AsNoTracking().FirstOrDefault(i => i.Id == ID);
            if (dbCharacter != null)
            {
                character = MapCharacter(dbContext, dbCharacter);
                characters.Add(character);
                SubscribeToRelationDeletes(character);
                character.PropertyChanged += IsCharacterChanged;
            }
        }

        return character;
    }
    /// <summary>
    /// Returns the other characters of the same book as plain untracked entities. The DTO passed in
    /// is not one of them.
    /// </summary>
    public ObservableCollection<Character> GetAnotherCharacters(CharacterDTO currentCharacter)
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        var dbCharacters = dbContext.Characters.AsNoTracking()
            .Where(i => i.Id != currentCharacter.Id && i.BookId == currentCharacter.BookId)
            .ToList();
        return new ObservableCollection<Character>(dbCharacters);
    }
    public ObservableCollection<CharacterDTO> GetCharacters(Book book)
    {
        // The cache gets a new collection, so a collection returned by an earlier call is no
        // longer updated by GetCharacter.
        characters = [];
        using var dbContext = dbContextFactory.CreateDbContext();
        // This also overwrites book.Characters with the freshly loaded entity list.
        book.Characters = dbContext.Characters.AsNoTracking().Where(i => i.BookId == book.Id).ToList();
        foreach (var character in book.Characters)
        {
            var dto = MapCharacter(dbContext, character);
            characters.Add(dto);
            SubscribeToRelationDeletes(dto);
            dto.PropertyChanged += IsCharacterChanged;
        }
        return characters;
    }
    /// <summary>
    /// The raw Appearance and Personality values go through SetAppearance and SetPersonality.
    /// IsCharacterChanged stores them back as JSON.
    /// </summary>
    private static CharacterDTO MapCharacter(FlakeContext dbContext, Character character)
    {
        var dto = new CharacterDTO()
        {
            Id = character.Id,
            Name = character.Name,
            Description = character.Description,
            Biography = character.Biography,
            BookId = character.BookId,
            Relationships = LoadRelationships(dbContext, character.Id)
        };
        dto.SetAppearance(character.Appearance);
        dto.SetPersonality(character.Personality);
        return dto;
    }
    private static ObservableCollection<Relationship> LoadRelationships(FlakeContext dbContext, int characterId)
    {
        // Loads only the relationships that start from this character. Each one includes its
        // target character and its type, and the export reads both for names.
        return new ObservableCollection<Relationship>(
            dbContext.Relations.AsNoTracking()
                .Where(i => i.FromCharacterId == characterId)
                .Include(i => i.ToCharacter)
                .Include(i => i.Type)
                .ToList()
        );
    }
    /// <summary>
    /// The handlers are lambdas that capture the DTO and are not stored anywhere, so they cannot be
    /// detached later. UpdateRelations subscribes the newly loaded items again.
    /// </summary>
    private void SubscribeToRelationDeletes(CharacterDTO character)
    {
        foreach (var item in character.Relationships)
        {
            item.IsReadyToDelete += (Relationship c) => DeleteRelations(c, character);
        }
    }
    private void DeleteRelations(Relationship relationship, CharacterDTO character)
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        // The lookup uses a tracked query, so Remove and the IsMutual change below are both saved
        // by the one SaveChanges call.
        var dbRelation= dbContext.Relations.FirstOrDefault(i => i.Id == relationship.Id);
        if (dbRelation != null) {  dbContext.Relations.Remove(dbRelation); }
        // For a mutual relation, the reverse row is kept and only loses its mutual flag. That row
        // goes from the target back to this character with the same type. For example, deleting a
        // mutual A→B of type 3 leaves B→A of type 3 one-sided.
        if (relationship.IsMutual)
        {
            var mutualRelation = dbContext.Relations.FirstOrDefault(i => 
                i.ToCharacterId == character.Id && i.FromCharacterId == relationship.ToCharacterId
                && i.TypeId == relationship.TypeId && i.IsMutual == true);
            if (mutualRelation != null) { mutualRelation.IsMutual = false; }
        }
        dbContext.SaveChanges();
        // The reload replaces Relationships with a new collection, so the deleted item leaves the
        // DTO.
        UpdateRelations(character);
    }
    private void IsCharacterChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not CharacterDTO characterData) { return; }
        using var dbContext = dbContextFactory.CreateDbContext();
        // This is a tracked query, so the assignments below are detected and written by
        // SaveChanges.
        var character = dbContext.Characters.FirstOrDefault(i => i.Id == characterData.Id);
        if (character == null) { return; }

        character.Name = characterData.Name;
        character.Description = characterData.Description;
        character.Biography = characterData.Biography;
        // Appearance and Personality are stored as JSON text in the character row.
        character.Appearance = System.Text.Json.JsonSerializer.Serialize(characterData.Appearance);
        character.Personality = System.Text.Json.JsonSerializer.Serialize(characterData.Personality);
        var book = dbContext.Books.FirstOrDefault(i => i.Id == character.BookId);
        // Any character edit also counts as an update of its book, which moves the book up in
        // BookService's ordering.
        if(book != null) { book.UpdatedAt = System.DateTime.Now; }
        dbContext.SaveChanges();
    }

    /// <summary>
    /// Creates a row holding the DTO's default name, then copies back the Id generated on save. The
    /// DTO is not put in the cache and has no relationship subscriptions.
    /// </summary>
    public CharacterDTO CreateNew(Book book)
    {
        var characterDTO = new CharacterDTO();
        var character = new Character()
        {
            Name = characterDTO.Name,
            BookId = book.Id
        };
        using var dbContext = dbContextFactory.CreateDbContext();
        dbContext.Characters.Add(character);
        dbContext.SaveChanges();
        // The database assigns the Id during SaveChanges.
        characterDTO.Id = character.Id;
        characterDTO.BookId = character.BookId;
        characterDTO.SetAppearance(null);
        characterDTO.SetPersonality(null);
        // The handler is attached last, so nothing done during setup reaches IsCharacterChanged.
        characterDTO.PropertyChanged += IsCharacterChanged;
        return characterDTO;
    }

    /// <summary>
    /// Deletes the row if it exists. A cached DTO for it stays in the cache.
    /// </summary>
    internal void RemoveCharacter(CharacterDTO currentCharacter)
    {
        using var dbContext = dbContextFactory.CreateDbContext();
        Character? character = dbContext.Characters.FirstOrDefault(x => x.Id == currentCharacter.Id);
        if (character != null)
        {
            dbContext.Characters.Remove(character);
            dbContext.SaveChanges();
        }
    }

    internal void UpdateRelations(CharacterDTO currentCharacter)
    {
        if(currentCharacter == null) { return; }
        using var dbContext = dbContextFactory.CreateDbContext();
        // The relationship list is rebuilt from the database and subscribed again, so its delete
        // events still work.
        currentCharacter.Relationships = LoadRelationships(dbContext, currentCharacter.Id);
        SubscribeToRelationDeletes(currentCharacter);
    }
}
