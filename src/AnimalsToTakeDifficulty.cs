/*
 * Serializable difficulty tables for incoming animals: one setting per reputation level plus a
 * tutorial setting. Each setting draws random starting stats, an ad timeout and a perk count from
 * inspector ranges, and returns its chances as fixed values.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalsToTakeInDifficulty
{
    public AnimalsToTakeDifficultySetting[] AnimalsDifficulty => _animalsDifficulty;
    public AnimalsToTakeDifficultySetting TutorialAnimals => _tutorialAnimals;

    [SerializeField] private AnimalsToTakeDifficultySetting[] _animalsDifficulty = new AnimalsToTakeDifficultySetting[6];
    [SerializeField] private AnimalsToTakeDifficultySetting _tutorialAnimals = new AnimalsToTakeDifficultySetting();
    
    /// <summary>
    /// reputationid indexes the array directly, so it must run from 0 to the array length minus one
    /// (0 to 5 for the default size of 6); any other value throws IndexOutOfRangeException.
    /// </summary>
    public AnimalsToTakeDifficultySetting GetDifficulty(int reputationid)
    {
        return AnimalsDifficulty[reputationid];
    }
}

[Serializable]
public class AnimalsToTakeDifficultySetting
{
    /// <summary>
    /// The integer Random.Range excludes its maximum, so each read is a fresh draw from x to y
    /// minus 1, for example 50 to 69 with the defaults.
    /// </summary>
    public int RandomGeneralStatus => UnityEngine.Random.Range(_generalStatus.x, _generalStatus.y);
    public int RandomHunger => UnityEngine.Random.Range(_hunger.x, _hunger.y);
    /// <summary>
    /// Thirst is inverted: with the default 50 to 70 range the draw is 50 to 69, which gives 31 to
    /// 50.
    /// </summary>
    public int RandomThirst => 100 - UnityEngine.Random.Range(_thirst.x, _thirst.y);
    public int RandomFun => UnityEngine.Random.Range(_fun.x, _fun.y);
    public int RandomBladder => UnityEngine.Random.Range(_bladder.x, _bladder.y);
    public int RandomCleanliness => UnityEngine.Random.Range(_cleanliness.x, _cleanliness.y);
    public int RandomHealth => UnityEngine.Random.Range(_randomHealth.x, _randomHealth.y);
    public int RandomWoundChance => _woundChance;
    public int RandomPoundChance => _poundChance;
    public int RandomBreakChance => _breakChance;
    /// <summary>
    /// Draws 500 to 999 seconds with the defaults.
    /// </summary>
    public int RandomTimeout => UnityEngine.Random.Range(_adTimeoutMin, _adTimeoutMax);
    public int RandomPerksAmount => UnityEngine.Random.Range(_minMaxPerksAmount.x, _minMaxPerksAmount.y);

    [SerializeField] private Vector2Int _generalStatus = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _hunger = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _thirst = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _fun = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _bladder = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _cleanliness = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _randomHealth = new Vector2Int(50, 70);
    [SerializeField] private Vector2Int _minMaxPerksAmount = new Vector2Int(0, 10);
    [SerializeField] private int _woundChance = 50;
    [SerializeField] private int _poundChance = 50;
    [SerializeField] private int _breakChance = 50;
    
    [SerializeField, Tooltip("In seconds")] private int _adTimeoutMin= 500;
    [SerializeField, Tooltip("In seconds")] private int _adTimeoutMax = 1000;
    [SerializeField, Tooltip("In seconds")] private AnimationCurve _emailAnswerDelay = new AnimationCurve(
        new Keyframe(0, 200), new Keyframe(1, 10));
    
    /// <summary>
    /// Evaluates the delay curve at value: with the default keys an input of 0 gives 200 seconds,
    /// an input of 1 gives 10, and values between follow the curve.
    /// </summary>
    public float AnswerDelayAccordingToAttractivity(float value)
    {
        return _emailAnswerDelay.Evaluate(value);
    }
}
