/*
 * Bridle variant that, once fitted, spawns a Halter at the horse's position and binds it to that
 * horse.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class BridleHalter : BaseBridle
{
    [SerializeField]
    private Halter _halterToSpawn;

    public override void ShowInfo()
    {
        if (!_isOnHorse)
        {
            TooltipsHandler.SetLeftTooltip(TranslationKeys.PickUp);
        }
        else
        {
            TooltipsHandler.SetLeftTooltip(TranslationKeys.LeadHorse);
        }

        base.ShowInfo();
    }

    /// <summary>
    /// Equips the spawned halter through EquipToProperSlotEvent instead of a pick-up.
    /// </summary>
    public void ForceUseBridle()
    {
        var instance = _container.InstantiatePrefab(_halterToSpawn, _animal.transform.position, _player.GetFinalRotation(this), null);
        var halter = instance.GetComponent<Halter>();
        _signalBus.Fire<EquipToProperSlotEvent>(new EquipToProperSlotEvent(){AdditionalCheck = false, ChangeToEquipedItem = true, Interactable = halter});
        halter.Bind(_animal);
    }

    protected override void HandleBridleUsed()
    {
        // Only with empty hands: the new halter is picked up and bound to the horse wearing this
        // bridle.
        if (_player.HeldInteractable() != null) return;
        var instance = _container.InstantiatePrefab(_halterToSpawn, _animal.transform.position, _player.GetFinalRotation(this), null);
        var halter = instance.GetComponent<Halter>();
        _player.PickUp(halter, false, false);
        halter.Bind(_animal);
    }


}
