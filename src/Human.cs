/*
 * Holds one generated human: name and portrait ids, perks, household conditions, the animal they
 * are linked to, and their timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Human
{
    public int NameID;
    public int SurnameID;
    public string Key = "";
    public bool IsMen;
    public string AnimalsKey = "";

    public string Description;
    public int PortraitID;
    public TranslationParameter[] DescriptionParameters;
    public List<AnimalPerk> PositivePerks = new List<AnimalPerk>();
    public List<AnimalPerk> NegativePerks = new List<AnimalPerk>();
    public AnimalType AnimalType;
    public AnimalInfo Animal;
    public List<HumanCondition> Condition = new List<HumanCondition>();

    public float Happiness;

    /// <summary>
    /// True only when the linked animal's MatchedToHumanKey equals this human's Key. A human with
    /// no animal gives false.
    /// </summary>
    public bool IsAlreadyAdoptingAnimal()
    {
        if (Animal == null)
        {
            return false;
        }

        return Animal.MatchedToHumanKey == Key;
    }
    
    public float LifeTimer;
    public float VisitationTimer = -1;
    public bool VizitationPerformed;
}
