/*
 * Handles the dirty stage of washing through the WashAnimal given to Initialize. On each tick,
 * while the handle is usable, soap moves the animal to Soaped and water moves it to WashedOff; the
 * dryer only shows progress. Entering and leaving the state do nothing. ShowInfo keeps the warning
 * yellow unless soap is held.
 */
using UnityEngine;
using Zenject;

public class AnimalDirtyState : IWashState
{
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly AnimalInfo _animal;
    /// <summary>
    /// Has no initializer, so it holds the enum's default value until something sets it.
    /// </summary>
    public WashState WashState { get; set; }
    private WashAnimal _washAnimal;

    public void DuringState()
    {
        if (!_player.PlayerHandle.UsableMode) { return; }

        if (_player.HoldSoapingTool())
        {
            _washAnimal.ShowSoapinessPercent();
            _washAnimal.ResetBubblesAfterSoap();

            // Either condition is enough: an animal that is no longer dirty goes to Soaped even
            // when IsSoaped is still false.
            if (_washAnimal.IsNotDirty() || _washAnimal.IsSoaped())
            {
                _washAnimal.ChangeState(WashState.Soaped);
            }
        }
        else if (_player.HoldWettingTool())
        {
            _washAnimal.ShowWettnessPercent();
            _washAnimal.RefreshStartWettnessPercent();

            if (_washAnimal.IsWet())
            {
                _washAnimal.ChangeState(WashState.WashedOff);
            }
        }
        else if (_player.HoldDryingTool())
        {
            _washAnimal.ShowDryPercent();
        }
    }

    public void Initialize(WashAnimal washAnimal)
    {
        _washAnimal = washAnimal;
    }

    public void OnFinishState()
    {

    }

    public void OnStartState()
    {

    }

    public void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
        // The warning asks for soap when shampoo has been applied; otherwise it prompts to pour
        // shampoo first.
        string rightTooltip = shampooned ? TranslationKeys.Soap : TranslationKeys.PourShampooBeforeWashing;
        string leftTooltip;
        Color color = Color.yellow;
        CursorType cursorType;

        if (_player.HoldWettingTool())
        {
            leftTooltip = TranslationKeys.Drench;
            cursorType = CursorType.Shower;
        }
        else if (_player.HoldDryingTool())
        {
            leftTooltip = TranslationKeys.Dry;
            cursorType = CursorType.Dry;
        }
        else if (_player.HoldSoapingTool())
        {
            leftTooltip = TranslationKeys.Soap;
            // Holding soap is the only case that turns the warning green here.
            color = Color.green;
            cursorType = CursorType.Wash;
        }
        else
        {
            leftTooltip = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            // With no tool held, the right tooltip offers pick-up and the cursor stays normal.
            cursorType = CursorType.Normal;
        }

        animal.Interaction.TooltipsHandler.UseMyTarget();
        animal.Interaction.TooltipsHandler.ShowCursor(cursorType);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Left, leftTooltip);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Warning, rightTooltip, color);
    }
}
