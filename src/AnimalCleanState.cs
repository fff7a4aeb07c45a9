/*
 * Runs one state of the animal-washing state machine, the one used while the animal counts as
 * clean. The owning WashAnimal holds the shared progress and performs every transition, so
 * Initialize must hand it in before any other method runs. OnStartState either drops the animal
 * back to Dirty or, if a wash was in progress, ends it. DuringState runs each tick and lets soap
 * or water move the animal on to Soaped or WashedOff. ShowInfo picks the cursor and tooltips for
 * whichever tool the player holds.
 */
using UnityEngine;
using Zenject;

public class AnimalCleanState : IWashState
{
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly AnimalInfo _animal;
    [Inject] private readonly SignalBus _signalBus;
    public WashState WashState { get; set; } = WashState.Clean;
    private WashAnimal _washAnimal;

    public void DuringState()
    {
        // Nothing happens unless the player's handle is in usable mode. The tool checks below form
        // an else-if chain, so only the first held tool in this order is handled.
        if (!_player.PlayerHandle.UsableMode) { return; }

        if (_player.HoldSoapingTool())
        {
            _washAnimal.ShowSoapinessPercent();
            _washAnimal.RefreshBubbleAmountAfterSoap();

            // Soaping a clean animal sends it back to Soaped once IsSoaped reports true.
            if (_washAnimal.IsSoaped())
            {
                _washAnimal.ChangeState(WashState.Soaped);
            }
        }
        else if (_player.HoldWettingTool())
        {
            _washAnimal.ShowWettnessPercent();
            _washAnimal.RefreshStartWettnessPercent();

            // Wetting a clean animal to the IsWet threshold moves it to WashedOff.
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
        _washAnimal.ResetBubblesAfterSoap();
        // An animal that does not seem clean on entry goes straight to Dirty, and nothing else in
        // this method runs.
        if (!_washAnimal.SeemsToBeClean())
        {
            _washAnimal.ChangeState(WashState.Dirty);
        }
        else
        {
            // Entering Clean only finishes a wash when Cleaning is set. In that case the
            // end-of-washing action is fired first and EndState is called after it.
            if (_washAnimal.Cleaning)
            {
                _signalBus.Fire(new PassActionEvent { Action = PlayerAction.EndWashingAnimal });
                _washAnimal.EndState();
            }
        }
    }

    public void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
        string warningTooltip = TranslationKeys.Clean;
        string leftTooltip;
        Color color = Color.green;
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
            cursorType = CursorType.Wash;
        }
        else
        {
            // With no tool held, the first unclean hygiene parameter that has its own tooltip
            // takes over the display. The method then returns before the clean tooltips are shown.
            if (CheckForOtherHygieneParameters(animal))
                return;
            leftTooltip = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            cursorType = CursorType.Pickup;
        }

        animal.Interaction.TooltipsHandler.UseMyTarget();
        animal.Interaction.TooltipsHandler.ShowCursor(cursorType);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Left, leftTooltip);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Warning, warningTooltip, color);
    }

    /// <summary>
    /// Walks the hygiene parameters in order and shows the first one that is not clean and has a
    /// WashMeTooltip. Returns true when it showed one, and false when none qualify, including when
    /// the list is empty.
    /// </summary>
    private bool CheckForOtherHygieneParameters(AnimalInfo animal)
    {
        foreach (var hygieneParameter in animal.HygieneController.HygieneParameters)
        {
            var hygieneParameterInteraction = hygieneParameter.WashMeTooltip;
            if (!hygieneParameter.IsClean() && hygieneParameterInteraction != null)
            {
                animal.Interaction.TooltipsHandler.UseMyTarget();
                animal.Interaction.TooltipsHandler.ShowCursor(hygieneParameterInteraction.CursorType);
                animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Left, hygieneParameterInteraction.LeftTooltip);
                animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Warning, hygieneParameterInteraction.Warning,
                    hygieneParameterInteraction.WarningColor);
                return true;
            }
        }

        return false;
    }
}
