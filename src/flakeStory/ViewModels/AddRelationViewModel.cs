/*
 * Backs the add-relation dialog, and SetCurrentCharacter must be called first to load the other
 * characters and the relationship types. CreateRelation stores a relationship from the current
 * character to the selected one, plus a reverse one when IsMutual is set. It then refreshes
 * relations on both characters. Both commands raise IsCanBeClosed so the hosting window closes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.DTO;
using flakeStory.Models;
using flakeStory.Services;

namespace flakeStory.ViewModels;

public partial class AddRelationViewModel : ObservableObject
{
    RelationsService relationsService;
    CharacterService characterService;

    [ObservableProperty]
    private ObservableCollection<Character> characters = new ObservableCollection<Character>();
    [ObservableProperty]
    private Character selectedCharacter = null!;
    [ObservableProperty]
    private ObservableCollection<RelationshipType> relationshipTypes = new ObservableCollection<RelationshipType>();
    [ObservableProperty]
    private RelationshipType selectedType = null!;
    [ObservableProperty]
    private bool isMutual;

    /// <summary>
    /// This stays null until SetCurrentCharacter runs, which is why CreateRelation checks it.
    /// </summary>
    private CharacterDTO currentCharacter;

    public AddRelationViewModel(RelationsService relationsService, CharacterService characterService)
    {
        this.relationsService = relationsService;
        this.characterService = characterService;
    }

    public void SetCurrentCharacter(CharacterDTO currentCharacter)
    {
        this.currentCharacter = currentCharacter;
        Characters = characterService.GetAnotherCharacters(currentCharacter);
        RelationshipTypes = relationsService.GetRelationshipTypes();
    }

    [RelayCommand]
    private void Cancel()
    {
        IsCanBeClosed?.Invoke();
    }

    [RelayCommand]
    private void CreateRelation()
    {
        // If the character, the type or the current character is missing, nothing is saved, but
        // the dialog is still closed below.
        if (SelectedCharacter != null && SelectedType != null && currentCharacter != null)
        {
            Relationship relationship = new Relationship()
            {
                FromCharacterId = currentCharacter.Id,
                ToCharacterId = SelectedCharacter.Id,
                TypeId = SelectedType.Id,
                IsMutual = IsMutual
            };
            relationsService.AddRelation(relationship);
            // A mutual relation is stored as two rows. For characters A and B it saves A→B and
            // B→A, both with the same type and IsMutual true.
            if(IsMutual)
            {
                Relationship relationship2 = new Relationship()
                {
                    FromCharacterId = SelectedCharacter.Id,
                    ToCharacterId = currentCharacter.Id,
                    TypeId = SelectedType.Id,
                    IsMutual = IsMutual
                };
                relationsService.AddRelation(relationship2);
            }

            // Both ends are refreshed. The selected character is first reloaded as a DTO by id,
            // because only its entity is held here.
            characterService.UpdateRelations(currentCharacter);
            CharacterDTO select = characterService.GetCharacter(SelectedCharacter.Id);
            characterService.UpdateRelations(select);

        }
        IsCanBeClosed?.Invoke();
    }

    /// <summary>
    /// The window subscribes to this event, and it is raised with a null check so the command also
    /// works with no subscriber.
    /// </summary>
    public event Action IsCanBeClosed;
}
