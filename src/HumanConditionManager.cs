/*
 * Chooses household conditions for humans, at most one from each group of mutually exclusive
 * conditions, and only among those the Conditions list allows for the animal type. Perks give
 * conditions scores, and GetMostDesirablenessHumanCondition picks the strongest-scoring member of
 * a group. GetBestConditionsForAnimal reports those picks split by sign, and GetConditionsForHuman
 * builds a human's conditions from them with a random fallback. GetRandomConditions ignores perks.
 * Every condition used in a group needs an entry in Conditions, because the filters read its
 * AnimalType list without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class HumanConditionManager
{
    /// <summary>
    /// Each group contributes at most one condition to any result.
    /// </summary>
    [SerializeField] private List<MutuallyExclusiveCondition> MutuallyExclusiveConditions = new List<MutuallyExclusiveCondition>();

    /// <summary>
    /// Per-condition data: its icon and the animal types it may appear with.
    /// </summary>
    [SerializeField] private List<Condition> Conditions = new List<Condition>();

    [System.Serializable]
    public class MutuallyExclusiveCondition
    {
        public HumanCondition[] Conditions;
    }
    
    [System.Serializable]
    public class Condition
    {
        public HumanCondition HumanCondition;

        public Sprite Icon;

        public List<AnimalType> AnimalType = new List<AnimalType>();
    }
    
    /// <summary>
    /// For every group, picks uniformly among the members allowed for the animal type. Groups with
    /// no allowed member add nothing.
    /// </summary>
    public List<HumanCondition> GetRandomConditions(AnimalType requestedAnimalType)
    {
        List<HumanCondition> randomConditions = new List<HumanCondition>();
        foreach (var condition in MutuallyExclusiveConditions)
        {
            List<HumanCondition> availableHumanConditions = condition.Conditions.Where(x => GetConditionByEnum(x).AnimalType.Contains(requestedAnimalType)).ToList();
            if (availableHumanConditions.Count != 0)
            {
                randomConditions.Add(availableHumanConditions[Random.Range(0, availableHumanConditions.Count)]);
            }
        }
        return randomConditions;
    }
    
    public HumanConditionManager.Condition GetConditionByEnum(HumanCondition condition)
    {
        for (int i = 0; i < Conditions.Count; i++)
        {
            if (Conditions[i].HumanCondition == condition)
            {
                return Conditions[i];
            }
        }

        return null;
    }

    public Sprite GetSprite(HumanCondition condition)
    {
        // The condition must have an entry in Conditions.
        return GetConditionByEnum(condition).Icon;
    }

    /// <summary>
    /// Example: scores of A +2 and B -3 in one group pick B, since 3 &gt; 2, and put it in the
    /// negative list. A group whose members are all unscored adds nothing, and with no scored
    /// conditions at all both lists are empty.
    /// </summary>
    public (List<HumanCondition> userPositiveConditions, List<HumanCondition> userNegativeConditions) GetBestConditionsForAnimal(
        List<AnimalPerk> perks, AnimalType requestedType)
    {
        var userDesiredConditions = CountHumanConditionDesireableness(perks);

        if (userDesiredConditions.Count == 0)
        {
            return (new List<HumanCondition>(), new List<HumanCondition>());
        }

        List<HumanCondition> userPositiveConditions = new List<HumanCondition>();
        List<HumanCondition> userNegativeConditions = new List<HumanCondition>();

        foreach (var condition in MutuallyExclusiveConditions)
        {
            var theMostDesirableCondition =
                GetMostDesirablenessHumanCondition(userDesiredConditions, condition, false, requestedType);

            if (theMostDesirableCondition == null || userDesiredConditions[theMostDesirableCondition.Value] == 0)
                continue;
            
            if (userDesiredConditions[theMostDesirableCondition.Value] > 0)
            {
                userPositiveConditions.Add(theMostDesirableCondition.Value);
            }
            else
            {
                userNegativeConditions.Add(theMostDesirableCondition.Value);
            }
        }
        
        return (userPositiveConditions, userNegativeConditions);
    }

    /// <summary>
    /// For each group, takes the member with the highest positive score. If no member has one, it
    /// picks at random among the members allowed for the animal that the perks do not score below
    /// zero. Example: A +2 and B -3 give A; A -1 with B and C unscored picks B or C at random. With
    /// null perks, every group is chosen at random.
    /// </summary>
    public List<HumanCondition> GetConditionsForHuman(AnimalType requestedType, List<AnimalPerk> perks = null)
    {
        var userDesiredConditions = CountHumanConditionDesireableness(perks);

        List<HumanCondition> humanRealConditions = new List<HumanCondition>();

        foreach (var mutualyExclusiveConditionDatabase in MutuallyExclusiveConditions)
        {
            var theMostDesirableCondition = GetMostDesirablenessHumanCondition(
                userDesiredConditions, mutualyExclusiveConditionDatabase, true, requestedType);
            
            if (theMostDesirableCondition == null ||  !userDesiredConditions.ContainsKey(theMostDesirableCondition.Value))
            {
                var availableHumanConditions = mutualyExclusiveConditionDatabase.Conditions
                    .Where(x => GetConditionByEnum(x).AnimalType.Contains(requestedType)
                                && (!userDesiredConditions.ContainsKey(x) || userDesiredConditions[x] >= 0)).ToList();
                if (availableHumanConditions.Count != 0)
                {
                    humanRealConditions.Add(availableHumanConditions[Random.Range(0, availableHumanConditions.Count)]);
                }
                continue;
            }

            if (userDesiredConditions[theMostDesirableCondition.Value] > 0)
            {
                humanRealConditions.Add(theMostDesirableCondition.Value);
            }
        }

        return humanRealConditions;
    }

    /// <summary>
    /// Adds one per requiring perk and subtracts one per rejecting perk. Example: perk P requires A
    /// and rejects B, and perk Q requires A, so A scores 2 and B scores -1. KidsInHouse gains 11
    /// per requiring perk, so it usually outweighs the other members of its group. Null perks give
    /// an empty dictionary.
    /// </summary>
    private Dictionary<HumanCondition, int> CountHumanConditionDesireableness(List<AnimalPerk> perks)
    {
        if (perks == null)
        {
            perks = new List<AnimalPerk>();
        }

        Dictionary<HumanCondition, int> desirableness = new Dictionary<HumanCondition, int>();

        foreach (var perk in perks)
        {
            foreach (var condition in perk.RequiredCondition)
            {
                if (desirableness.ContainsKey(condition))
                {
                    desirableness[condition]++;
                }
                else
                {
                    desirableness.Add(condition, 1);
                }

                if (condition == HumanCondition.KidsInHouse)
                {
                    desirableness[condition] += 10;
                }
            }

            foreach (var condition in perk.NotRequiredCondition)
            {
                if (desirableness.ContainsKey(condition))
                {
                    desirableness[condition]--;
                }
                else
                {
                    desirableness.Add(condition, -1);
                }
            }
        }

        return desirableness;
    }
    
    /// <summary>
    /// Ignores members that are not allowed for the animal type, unscored, scored 0, or negative
    /// when excludeNegative is set. Among the rest, the largest absolute score wins and ties keep
    /// the earlier member. Returns null when nothing qualifies.
    /// </summary>
    private HumanCondition? GetMostDesirablenessHumanCondition(Dictionary<HumanCondition, int> humanDesiredConditions,
        MutuallyExclusiveCondition juxtaposition, bool excludeNegative, 
        AnimalType animalType)
    {
        HumanCondition? animalDesiredCondition = null;
        var humanAvailableConditions = juxtaposition.Conditions.Where(
            x => GetConditionByEnum(x).AnimalType.Contains(animalType)).ToList();

        foreach (var humanEnumCondition in humanAvailableConditions)
        {
            if (!humanDesiredConditions.ContainsKey(humanEnumCondition))
            {
                continue;
            }

            if (humanDesiredConditions[humanEnumCondition] == 0)
            {
                continue;
            }

            if (excludeNegative && humanDesiredConditions[humanEnumCondition] < 0)
            {
                continue;
            }

            if (animalDesiredCondition == null)
            {
                animalDesiredCondition = humanEnumCondition;
            }
            else if (Mathf.Abs(humanDesiredConditions[humanEnumCondition]) >
                     Mathf.Abs(humanDesiredConditions[(HumanCondition)animalDesiredCondition]))
            {
                animalDesiredCondition = humanEnumCondition;
            }
        }

        return animalDesiredCondition;
    }
}
