using flakeStory.DTO;
using flakeStory.Models;
using flakeStory.Services;
using flakeStory.ViewModels;

namespace flakeStory.Tests;

public class CharacterTests : TestDatabase
{
    private readonly Book book;
    private readonly CharacterService characters;
    private readonly RelationsService relations;
    private readonly SelectedProjectViewModel selected;

    public CharacterTests()
    {
        book = new BookService(Factory).CreateNewBook();
        characters = new CharacterService(Factory);
        relations = new RelationsService(Factory);
        selected = new SelectedProjectViewModel(characters, relations, new BookService(Factory), Factory);
        selected.SetBook(book);
    }

    [Fact]
    public void CharacterEditsAreKeptAndRemovalDeletesIt()
    {
        selected.AddNewCharacterCommand.Execute(null);
        CharacterDTO hero = Assert.Single(selected.Characters);
        hero.Name = "Алиса";
        hero.Appearance.Eyes = "серые";
        hero.Personality.Fear = "темнота";
        new CharacterService(Factory).GetCharacter(hero.Id).Biography = "сирота";

        CharacterService service = new(Factory);
        CharacterDTO read = Assert.Single(service.GetCharacters(book));
        Assert.Equal(("Алиса", "серые", "темнота", "сирота"), (read.Name, read.Appearance.Eyes, read.Personality.Fear, read.Biography));
        service.RemoveCharacter(read);
        Assert.Empty(new CharacterService(Factory).GetCharacters(book));
    }

    [Fact]
    public void MutualRelationIsSavedBothWaysAndDeletingOneLeavesTheOtherNotMutual()
    {
        selected.AddNewCharacterCommand.Execute(null);
        selected.AddNewCharacterCommand.Execute(null);
        CharacterDTO alice = selected.Characters[0], bob = selected.Characters[1];
        AddRelationViewModel dialog = new(relations, characters);
        dialog.SetCurrentCharacter(alice);
        dialog.SelectedCharacter = Assert.Single(dialog.Characters);
        dialog.SelectedType = dialog.RelationshipTypes.First(i => i.Name == "Друг");
        dialog.IsMutual = true;
        dialog.CreateRelationCommand.Execute(null);

        Relationship toBob = Assert.Single(alice.Relationships);
        Relationship toAlice = Assert.Single(bob.Relationships);
        Assert.Equal((bob.Id, "Друг", true), (toBob.ToCharacterId, toBob.Type.Name, toBob.IsMutual));
        Assert.Equal((alice.Id, true), (toAlice.ToCharacterId, toAlice.IsMutual));

        toBob.DeleteItCommand.Execute(null);
        Assert.Empty(alice.Relationships);
        var reopened = new CharacterService(Factory).GetCharacters(book);
        Assert.Empty(reopened.Single(i => i.Id == alice.Id).Relationships);
        Assert.False(reopened.Single(i => i.Id == bob.Id).Relationships.Single().IsMutual);
        new CharacterService(Factory).GetCharacter(bob.Id).Relationships.Single().DeleteItCommand.Execute(null);
        Assert.Empty(new CharacterService(Factory).GetCharacters(book).Single(i => i.Id == bob.Id).Relationships);
    }

    [Fact]
    public void RelationshipTypeIsCreatedRenamedRecolouredAndDeleted()
    {
        SettingsViewModel settings = new(new SettingsService(Factory), relations);
        settings.CreateNewRelationTypeCommand.Execute(null);
        RelationshipType type = settings.RelationshipTypes.Last();
        type.Name = "Наставник";
        type.Color = "#123456";
        RelationshipType read = new RelationsService(Factory).GetRelationshipTypes().Single(i => i.Id == type.Id);
        Assert.Equal(("Наставник", "#123456"), (read.Name, read.Color));

        type.DeleteItCommand.Execute(null);
        Assert.DoesNotContain(type, settings.RelationshipTypes);
        Assert.DoesNotContain(new RelationsService(Factory).GetRelationshipTypes(), i => i.Id == type.Id);
    }
}
