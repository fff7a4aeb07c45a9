/*
 * Handles the stage after the animal has been soaped. On entry it resets the bubbles, refreshes
 * the starting wetness and fires the AnimalSoapyWithASponge action. On each tick, while the handle
 * is usable, water advances the wash-off and moves the animal to WashedOff once IsWashedOff is
 * true. Soap keeps driving the shader's clean amount from the visible soapiness.
 */
using UnityEngine;
using Zenject;

public class AnimalSoapedState : IWashState
{
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AnimalInfo _animal;
    public WashState WashState { get; set; } = WashState.Soaped;
    private WashAnimal _washAnimal;

    public void Initialize(WashAnimal washAnimal)
    {
        _washAnimal = washAnimal;
    }

    public void DuringState()
    {
        if (!_player.PlayerHandle.UsableMode) { return; }

        if (_player.HoldWettingTool())
        {
            _washAnimal.ShowWashedOffPercent();
            _washAnimal.RefreshStartWettnessPercent();

            // Rinsing is only finished when IsWashedOff holds; until then this state stays active.
            if (_washAnimal.IsWashedOff())
            {
                _washAnimal.ChangeState(WashState.WashedOff);
            }
        }

        // This is a separate if, not part of the else-if chain above, so it is checked even in a
        // tick where the wetting branch already ran.
        if (_player.HoldSoapingTool())
        {
            _washAnimal.ShowSoapinessPercent();
            // The animal's clean look follows the visible soapiness percent.
            _animal.ShaderController.MakeCleanInPercent(_washAnimal.VisibleSoapinessPercent());
        }
    }

    public void OnFinishState()
    {

    }

    public void OnStartState()
    {
        _washAnimal.ResetBubblesAfterSoap();
        _washAnimal.RefreshStartWettnessPercent();
        // Fired on every entry into this state, so re-soaping from the wet state fires it again.
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalSoapyWithASponge });
    }

    public void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
        string leftTooltip;
        // The warning always asks for the garden hose; only holding the hose turns it green.
        var rightTooltip = TranslationKeys.DrenchWithGardenHose;
        Color color = Color.yellow;
        CursorType cursorType;

        if (_player.HoldWettingTool())
        {
            leftTooltip = TranslationKeys.Wash;
            cursorType = CursorType.Shower;
            color = Color.green;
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
            leftTooltip = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            cursorType = CursorType.Normal;
        }

        animal.Interaction.TooltipsHandler.UseMyTarget();
        animal.Interaction.TooltipsHandler.ShowCursor(cursorType);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Left, leftTooltip);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Warning, rightTooltip, color);
    }
}
