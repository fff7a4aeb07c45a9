/*
 * Serializable snapshot of one animal, filled by the constructor from a live AnimalInfo and its
 * transform. The constructor asks each controller for its own save-ready data: internal state,
 * hygiene, shader IDs, wounds, breaks, diseases, perks and horse appearance. This class only
 * copies those values and holds no logic for restoring them. The nested PerkSaver pairs a perk ID
 * with its remaining time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimalSaveInfo
{
    //AnimalInfo
    public float StartGeneralStatus;
    public string Name;
    public float Health;
    public float Hunger;
    public float Thirst;
    public float Hygiene;
    public float Bladder;
    public float Happiness;
    public float Fun;
    public float GeneralStatus;
    public int MaxInteractionRepeats;
    public int Id;
    public string Key;
    public int Variation;
    public int MainTextureID;
    public int MasksIDs;
    public int MasksTexturesIDs;
    public int IconID;
    /// <summary>
    /// Initialized here so it is not null when the constructor exits early on a null animal;
    /// otherwise the constructor replaces it with the hygiene controller's collected data.
    /// </summary>
    public Dictionary<string, float> HygieneParameters = new ();

    //BreaksController
    public int[] BreaksIDs;
    public int[] BandagedIDs;

    //Wounds
    public WoundsSaveSystem[] Wounds;
    public WoundsSaveSystem[] StuckItems;

    //Parameters
    public PerkSaver[] PerksIDs;
    
    public float WoundChance;
    public bool HaveToMakeWound;
    public float PoundChance;
    public bool HaveToPoundItem;
    public float BreakChance;
    public bool HaveToBreakLimb;
    
    //Interaction
    public int StationID;

    //Info
    public bool HasCustomPlayerHistory;
    public string AdoptionHistory = "";
    public string AnimalType;
        
    //Diseases
    public DiseaseSave[] Diseases;

    public AnimalStatusesModifiers[] AnimalStatusesModifiers;

    public ExtraSaveType.SaveHorseAppearance SaveHorseAppearance;
    public PlayerAdoptionInfo SavePlayerAdoptionInfo;
    /// <summary>
    /// Id comes from the id parameter, not from the animal; callers in this document pass the
    /// animal's PrefabId. On a null animal it logs an exception and returns, so every field keeps
    /// its default except the initialized ones (HygieneParameters, AdoptionHistory, Pos, Rot).
    /// </summary>
    public AnimalSaveInfo(AnimalInfo animal, int id)
    {
        if (animal == null)
        {
            Debug.LogException(new Exception("For some reason while saving animal, he was null?"));
            return;
        }
            
        Name = animal.Name;
        StartGeneralStatus = animal.InternalState.StartGeneralStatusPoints;
        Id = id;
        Health = animal.InternalState.Health;
        Thirst = animal.InternalState.Thirst;
        Hunger = animal.InternalState.Hunger;
        Hygiene = animal.InternalState.Hygiene;
        HygieneParameters = animal.HygieneController.CollectData();
        Bladder = animal.InternalState.Bladder;
        GeneralStatus = animal.InternalState.GeneralStatusPoints;
        AnimalType = animal.Type.ToString();
        Key = animal.Key;
        Fun = animal.InternalState.Fun;
        Happiness = animal.InternalState.Fun;
        MaxInteractionRepeats = animal.InternalState.GetMaxInteractionsRepeat();
        IconID = animal.IconID;
        Variation = animal.ShaderController.LerpingIDs.Variation;
        MainTextureID = animal.ShaderController.LerpingIDs.MainTextureID;
        MasksIDs = animal.ShaderController.LerpingIDs.MasksID;
        MasksTexturesIDs = animal.ShaderController.LerpingIDs.MaskTextureID;
            
        WoundChance = animal.Wounds.WoundChance;
        PoundChance = animal.Wounds.PoundChance;
        BreakChance = animal.Breaks.BreakChance;
            
        // The three flags are always written as false, whatever the animal's pending state, while
        // the matching chance values above are kept.
        HaveToMakeWound = false;
        HaveToPoundItem = false;
        HaveToBreakLimb = false;

        // The station is stored as an int, so loading has to cast it back to the same type.
        StationID = (int) animal.Interaction.OnStation;
        Wounds = animal.Wounds.SaveWounds();
        StuckItems = animal.Wounds.SaveStuckItems();

        BreaksIDs = animal.Breaks.GetBreaksIDs();
        BandagedIDs = animal.Breaks.GetBandagedIDs();
        Diseases = animal.DiseasesController.GetDiseasesToSave();
        AnimalStatusesModifiers = animal.InternalState.PassStatesModifiersToSaveSystem();
        AdoptionHistory = animal.AdoptionHistory;
        HasCustomPlayerHistory = animal.HasCustomPlayersHistory;
        PerksIDs = animal.Parameters.GetPerksToSave();
        // Horse appearance is saved only for animals that have one; all others get null.
        SaveHorseAppearance = animal.HorseAppearance != null
            ? new ExtraSaveType.SaveHorseAppearance(animal.HorseAppearance.GetCurrentIDs())
            : null;

        Pos.Vector3 = animal.transform.position;
        Rot.Quaternion = animal.transform.rotation;

        SavePlayerAdoptionInfo = animal.PlayerOwnAdoptionInfo;
    }

    /// <summary>
    /// Field initializers run before any constructor body, so although these are declared below the
    /// constructor, they already exist when it assigns Pos.Vector3 and Rot.Quaternion.
    /// </summary>
    public ExtraSaveType.SaveVector3 Pos = new ();

    public ExtraSaveType.SaveQuaternion Rot = new ();

    /// <summary>
    /// One perk's ID and its remaining time, as returned in the array from
    /// Parameters.GetPerksToSave.
    /// </summary>
    [Serializable]
    public class PerkSaver
    {
        public string ID;
        public float TimeReaming;
    }
}
