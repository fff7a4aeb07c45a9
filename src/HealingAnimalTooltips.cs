/*
 * Builds the hover tooltip for an injured animal, pointing at the problem nearest the player's
 * focus and naming the tool it needs. ShowInfo checks in a fixed order: a wound in the Wound state
 * (razor), a wound in the CutOut state (plaster), a Pounded stuck item (tweezer), then a break in
 * the Broken state (bandage). The first hit moves the tooltip target there and fires a yellow
 * warning. If nothing is found, the tooltip shows a pickup cursor and a green message.
 */
using I2.Loc;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AnimalInfo))]
public class HealingAnimalTooltips : MonoBehaviour
{
    /// <summary>
    /// One parameter object is reused for every warning, and ShowWarning rewrites its Value with
    /// the localised tool name before each fire.
    /// </summary>
    private TranslationParameter _neededTool = new TranslationParameter(TranslationKeys.ItemKey, "");
    
    [Inject]
    private readonly AnimalInfo _animal;

    [Inject]
    private readonly PlayerHandle _player;

    [Inject]
    private readonly SignalBus _signalBus;

    public void ShowInfo(ItemTooltipHandler tooltip)
    {
        tooltip.ShowDefaultName();

        void ShowWarning(ItemID neededItem)
        {
            if (_neededTool == null)
            {
                Debug.LogError($"Missing neededTool", this);
                return;
            }
            
            _neededTool.Value = LocalizationManager.GetTranslation(TranslationKeys.GetItemNameKeyFromID(neededItem));
            _signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow, _neededTool));
        }

        // Only one problem is shown per call: each branch returns after firing its events, so
        // lower-priority problems stay hidden while a higher one is still found.
        Wound nearestHeals = NearestWound();
        if (nearestHeals != null)
        {
            _signalBus.Fire(new PassTooltipTargetEvent
            {
                TargetByTransform = nearestHeals.Position
            });
            ShowWarning(ItemID.Medical_Razor);
            return;
        }

        nearestHeals = PlasterPlace();
        if (nearestHeals != null)
        {
            _signalBus.Fire(new PassTooltipTargetEvent
            {
                TargetByTransform = nearestHeals.Position
            });
            ShowWarning(ItemID.Medical_Plaster_Bandaid);
            return;
        }

        StuckItem stuckItem = StickItem();
        if (stuckItem != null)
        {
            _signalBus.Fire(new PassTooltipTargetEvent
            {
                TargetByTransform = stuckItem.Item.transform
            });
            ShowWarning(ItemID.Medical_Tweezer);
            return;
        }

        Break br = FindBreak();
        if (br != null)
        {
            // A break without a bandage projection only logs an error, which leaves the tooltip
            // with neither a warning nor the fallback text.
            if (br.BandageProjection == null)
            {
                Debug.LogError("Bandage projection in found break is null");
                return;
            }

            _signalBus.Fire(new PassTooltipTargetEvent
            {
                TargetByTransform = br.BandageProjection.transform
            });
            ShowWarning(ItemID.Medical_Bandage);
            return;
        }

        tooltip.UseMyTarget();
        tooltip.ShowCursor(CursorType.Pickup);
        tooltip.ShowInfo(TooltipType.Warning, TranslationKeys.AnimalDoesNotSeemsHurt, Color.green);
    }
    
    /// <summary>
    /// Every lookup measures from _player.FocusedPoint(), so the chosen spot follows the player's
    /// focus and not the animal's position.
    /// </summary>
    private Wound NearestWound()
    {
        return _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.Wound);
    }
    
    private Wound PlasterPlace()
    {
        return _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.CutOut);
    }

    private StuckItem StickItem()
    {
        return _animal.Wounds.NearestPoundedItem(_player.FocusedPoint(), HealingPoundedState.Pounded);
    }

    private Break FindBreak()
    {
        return _animal.Breaks.NearestBreak(_player.FocusedPoint(), HealingBreakState.Broken);
    }
}
