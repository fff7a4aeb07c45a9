/*
 * Serializable state of the horse riding scene: whether the player is there, the player's pose,
 * the mounted animal and the item IDs of its saddle and bridle or halter.
 */
using System;
using UnityEngine;

[Serializable]
public class HorseFreeRunSaveInfo
{
    public bool IsOnScene;
    public ExtraSaveType.SaveVector3 PlayersPosition;
    public ExtraSaveType.SaveQuaternion PlayersRotation;
    public AnimalSaveInfo MountedAnimal;
    /// <summary>
    /// These defaults stay when the horse has no equipment or nothing in that slot.
    /// </summary>
    public ItemID BridleHalterID = ItemID.Other_RidingHarness;
    public ItemID SaddleID = ItemID.Accessories_Saddle;

    public HorseFreeRunSaveInfo()
    {
        
    }

    public HorseFreeRunSaveInfo(AnimalInfo animal, bool isOnScene)
    {
        IsOnScene = isOnScene;
        
        // The animal's PrefabId becomes the saved animal's Id.
        MountedAnimal = new(animal, animal.PrefabId);

        if (animal.AnimalEquipment == null)
        {
            return;
        }

        Interactable saddleToSave = animal.AnimalEquipment.GetInteractableOfType(InteractableTypes.Saddle);
        Interactable halterToSave = animal.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle);

        if (saddleToSave)
        {
            SaddleID = saddleToSave.GetItemID();
        }
        
        if (halterToSave)
        {
            BridleHalterID = halterToSave.GetItemID();
        }
    }
}
