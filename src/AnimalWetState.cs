/*
 * Handles the stage after rinsing (WashState.WashedOff). On entry it counts shampoo as medicine if
 * one was applied, washes off shampoo, refreshes the bubbles, fires the rinsed action and logs the
 * event. On each tick, while the handle is usable, the dryer dries the animal and moves it to
 * Clean once IsDry is true. The hose only shows progress, and soap sends the animal back to
 * Soaped.
 */
using UnityEngine;
using Zenject;

public class AnimalWetState : IWashState
{
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly AnimalInfo _animal;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly Logger _logger;
    public WashState WashState { get; set; } = WashState.WashedOff;
    private WashAnimal _washAnimal;

    public void DuringState()
    {
        if (!_player.PlayerHandle.UsableMode) { return; }

        if (_player.HoldDryingTool())
        {
            // Drying only shows on the shader above 0.85 of the visible dry percent, and that
            // upper band is rescaled to 0 to 1. For example, a visible value of 0.925 gives (0.925
            // - 0.85) / 0.15 = 0.5.
            float cleanSoFar = 0.85f;

            if (_washAnimal.VisibleDryPercent() > cleanSoFar)
            {
                _animal.ShaderController.MakeDryPercently((_washAnimal.VisibleDryPercent() - cleanSoFar) / (1 - cleanSoFar));
                // HelpDrying is only called inside the same upper band.
                _washAnimal.HelpDrying();
            }

            if (_washAnimal.IsDry())
            {
                // Sets the shader's dry look to its end value before switching to Clean.
                _animal.ShaderController.MakeDryPercently(100);
                _washAnimal.ChangeState(WashState.Clean);
            }

            _washAnimal.ShowDryPercent();
        }

        else if (_player.HoldWettingTool())
        {
            _washAnimal.ShowWashedOffPercent();
            _washAnimal.RefreshStartWettnessPercent();
        }

        else if (_player.HoldSoapingTool())
        {
            _washAnimal.ShowSoapinessPercent();

            if (_washAnimal.IsSoaped())
            {
                _washAnimal.ChangeState(WashState.Soaped);
            }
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
        // Checked before WashOffShampoo runs, so shampoo applied before rinsing is passed on as
        // medicine.
        if (_washAnimal.Shampooned)
        {
            _animal.DiseasesController.ApplyMedicine(Medicine.Shampoo, false);
        }

        _washAnimal.WashOffShampoo();
        _washAnimal.RefreshBubbleAmountAfterSoap();
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalWasRinsedWithWater });

        string name = string.Empty;
        name += "Action of WASHING OFF ";
        // The animal's type and name are only added when _animal is set; otherwise the message
        // reads "Action of WASHING OFF FINISHED".
        if (_animal != null)
        {
            name += string.Format("on {0} named \"{1}\" ", _animal.Type, _animal.Name);
        }
        name += "FINISHED";
        _logger.Log(LogType.Log, "Wash Animal", this, name);
    }

    public void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
        // The warning suggests the dryer when the animal seems clean, and otherwise asks for
        // shampoo.
        string rightTooltip = _washAnimal.SeemsToBeClean() ? TranslationKeys.DryWithDryer : TranslationKeys.PourShampooBeforeWashing;
        string leftTooltip;
        Color color = Color.yellow;
        CursorType cursorType;

        // The warning turns green for the hose only if the animal is soaped. For the dryer it
        // turns green only if the animal is neither dirty nor shampooed, and for soap exactly in
        // the opposite case.
        if (_player.HoldWettingTool())
        {
            leftTooltip = TranslationKeys.Drench;
            cursorType = CursorType.Shower;
            color = soaped ? Color.green : Color.yellow;
        }
        else if (_player.HoldDryingTool())
        {
            leftTooltip = TranslationKeys.Dry;
            cursorType = CursorType.Dry;
            color = !(dirty || shampooned) ? Color.green : Color.yellow;
        }
        else if (_player.HoldSoapingTool())
        {
            leftTooltip = TranslationKeys.Soap;
            cursorType = CursorType.Wash;
            color = (dirty || shampooned) ? Color.green : Color.yellow;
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
