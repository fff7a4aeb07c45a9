/*
 * Serializable state of the park scene: whether the player is there, the player's pose and the
 * animal brought into the park.
 */
using System;

[Serializable]
public class ParkSaveInfo
{
    public bool IsOnScene;
    
    public ExtraSaveType.SaveVector3 PlayersPosition;
    public ExtraSaveType.SaveQuaternion PlayersRotation;
        
    public AnimalSaveInfo AnimalTakenIntoPark;

    public ParkSaveInfo()
    {
        
    }
    
    public ParkSaveInfo(AnimalInfo animal, PlayerInfo player, bool isOnScene)
    {
        IsOnScene = isOnScene;
        
        // Without an animal, AnimalTakenIntoPark stays null; without a player, the pose fields
        // stay null as well.
        if (animal)
        {
            AnimalTakenIntoPark = new(animal, animal.PrefabId);
        }

        if (player == null)
        {
            return;
        }
        
        PlayersPosition = new (player.transform.position);
        PlayersRotation = new (player.transform.rotation);

    }
}
