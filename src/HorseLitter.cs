/*
 * Litter the player can spread on a horse litter box target. Using it while focused on such a
 * target paints dirt on the ground texture at the focused point, then drops and destroys the item
 * before the base use runs. When aimed at a cage's dirt, the action is blocked with a clean-up
 * warning while excrement is inside; otherwise a click prompt is shown.
 */
using UnityEngine;

public class HorseLitter : Interactable
{
    public override void Use()
    {
        var focused = _player.FocusedInteractable();
        // The target is checked by its interactable type here, and CoverTheGround additionally
        // requires it to be an InteractableGround.
        if (focused != null && focused.InteractableType == InteractableTypes.HorseLitterBox)
            CoverTheGround(focused);

        base.Use();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        var cage = interactable as DirtInCage;
        if (cage != null 
            && TryGetInteractionType(InteractableTypes.HorseLitterBox, out Interaction interaction))
        {
            if (cage.CageDirtiness.HasExcrementInside())
            {
                interaction.ActionForbidden = true;
                interaction.LeftTooltip = TranslationKeys.Empty;
                interaction.Warning = TranslationKeys.CleanUp;
                interaction.WarningColor = Color.red;
            }
            else
            {
                interaction.ActionForbidden = false;
                interaction.LeftTooltip = TranslationKeys.Click;
                interaction.Warning = TranslationKeys.Empty;
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    private void CoverTheGround(Interactable interactable)
    {
        var ground = interactable as InteractableGround;
        if (ground == null)
            return;

        // The dirt is painted at the focused texture point with 10 and 0.3, and the held object is
        // dropped before this GameObject is destroyed.
        ground.DirtOnPoint(_player.FocusedTexturePoint(), 10f, 0.3f);
        _player.TryToDropObject(null, false, true, true);
        Destroy(gameObject);
    }
}
