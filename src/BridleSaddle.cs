/*
 * Bridle variant that can lead its horse only when a Saddle component sits under the horse;
 * otherwise ShowInfo warns and makes it unclickable.
 */
using UnityEngine;
using Zenject;

public class BridleSaddle : BaseBridle
{
    [SerializeField]
    private Halter _halterToSpawn;
    
    public override void ShowInfo()
    {
        if (!_isOnHorse)
        {
            TooltipsHandler.SetLeftTooltip(TranslationKeys.PickUp);
            base.ShowInfo();
            return;
        }
        // When the bridle is fitted but has no recorded horse, this returns without calling
        // base.ShowInfo.
        if (_animal == null)
        {
            return;
        }
        if (_animal.GetComponentInChildren<Saddle>() == null)
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.HasNoSaddleHarness, Color.white);
            Clickable = false;
        }
        else
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.LeadHorse, Color.white);
            TooltipsHandler.SetLeftTooltip(TranslationKeys.LeadHorse);
            Clickable = true;
        }

        base.ShowInfo();
    }
    
    protected override void HandleBridleUsed()
    {
        // Only with empty hands: a Halter is spawned at the horse, picked up and bound to it.
        if (_player.HeldInteractable() != null) return;
        var instance = _container.InstantiatePrefab(_halterToSpawn, _animal.transform.position, _player.GetFinalRotation(this), null);
        var halter = instance.GetComponent<Halter>();
        _player.PickUp(halter, false, false);
        halter.Bind(_animal);
        
    }
}
