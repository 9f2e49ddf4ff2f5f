/*
 * A dialog owned by the main window. It blurs the UI when created and clears the effect on close.
 * It builds its own AddRelationViewModel and closes when that raises IsCanBeClosed. Callers pass
 * the character in through SetCurrentCharacter.
 */
using flakeStory.ViewModels;
using flakeStory.DTO;
using flakeStory.Services;
using flakeStory.Models;
using Wpf.Ui.Controls;

namespace flakeStory.Window;

public partial class AddNewRelationWindow : System.Windows.Window
{
    private RelationsService relationsService;

    public AddNewRelationWindow(RelationsService relationsService, CharacterService characterService) : base()
    {
        Owner = System.Windows.Application.Current.MainWindow;
        UIHelper.SetBlur();
        this.relationsService = relationsService;
        AddRelationViewModel viewModel = new AddRelationViewModel(relationsService, characterService);
        DataContext = viewModel;
        viewModel.IsCanBeClosed += CloseIt;
        Closed += (_, _) => UIHelper.ClearEffect();
        InitializeComponent();
    }

    private void CloseIt()
    {
        Close();
        // The Closed handler also calls ClearEffect, so on this path the effect is cleared twice.
        UIHelper.ClearEffect();
    }

    public void SetCurrentCharacter(CharacterDTO characterDTO)
    {
        ((AddRelationViewModel)DataContext).SetCurrentCharacter(characterDTO);
    }
}
