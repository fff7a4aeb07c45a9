/*
 * Holds seven difficulty multipliers in a serializable setting object and exposes them through a
 * Zenject-initialized wrapper. Initialize replaces whatever setting was serialized with a fresh
 * default one and logs a warning, so values entered in the inspector do not survive
 * initialization. After that, SetDifficulty can swap in a whole setting object, and
 * OverrideMultiplier changes one value chosen by a DifficultySetting enum.
 */
using System;
using Zenject;
using UnityEngine;

[Serializable]
public class GameDifficultySetting 
{
    /// <summary>
    /// Every multiplier starts at 1.
    /// </summary>
    private const float DefaultValue = 1;

    /// <summary>
    /// Range limits only the inspector slider to 0.1–10; values set from code, such as through
    /// OverrideMultiplier, are not clamped.
    /// </summary>
    [Range(.1f, 10f)] public float NeedChangeMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float BillDelayMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float BillAmountMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float GrantsDelayMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float BaseGrantsMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float BonusGranstMultiplier = DefaultValue;
    [Range(.1f, 10f)] public float PriceMultiplier = DefaultValue;

    public GameDifficultySetting()
    {
        // SetValues assigns four of the seven fields; the three grant multipliers keep their
        // initializer value, which is also 1.
        SetValues(DefaultValue, DefaultValue, DefaultValue, DefaultValue);
    }
    
    private void SetValues(float needChangeMultiplier, float billDelayMultiplier, float billAmountMultiplier, float priceMultiplier)
    {
        NeedChangeMultiplier = needChangeMultiplier;
        BillDelayMultiplier = billDelayMultiplier;
        BillAmountMultiplier = billAmountMultiplier;
        PriceMultiplier = priceMultiplier;
    }
}

[Serializable]
public class GameDifficulty : IInitializable
{
    [SerializeField] public GameDifficultySetting CurrentDifficulty = new GameDifficultySetting();
    
    public void Initialize()
    {
        CurrentDifficulty = new GameDifficultySetting();
        
        Debug.LogWarning("Game difficulty set to defaults.");
    }

    public void SetDifficulty(GameDifficultySetting newSettings)
    {
        // Stores the given object by reference, so later OverrideMultiplier calls also change the
        // caller's instance, and a null argument makes every multiplier property throw when read.
        CurrentDifficulty = newSettings;
    }
    
    public float NeedChangeMultiplier => CurrentDifficulty.NeedChangeMultiplier;

    private void OverrideNeedDeclineMultiplier(float newMultiplier)
    {
        CurrentDifficulty.NeedChangeMultiplier = newMultiplier;
    }

    public float BillDelayMultiplier => CurrentDifficulty.BillDelayMultiplier;

    private void OverrideBillDelayMultiplier(float newMultiplier)
    {
        CurrentDifficulty.BillDelayMultiplier = newMultiplier;
    }

    public float BillAmountMultiplier => CurrentDifficulty.BillAmountMultiplier;

    private void OverrideBillAmountMultiplier(float newMultiplier)
    {
        CurrentDifficulty.BillAmountMultiplier = newMultiplier;
    }

    public float BaseGrantsMultiplier => CurrentDifficulty.BaseGrantsMultiplier;

    private void OverrideBaseGrantsMultiplier(float newMultiplier)
    {
        CurrentDifficulty.BaseGrantsMultiplier = newMultiplier;
    }

    /// <summary>
    /// Exposes the field spelled BonusGranstMultiplier under a different spelling.
    /// </summary>
    public float BonusGrantsMultiplier => CurrentDifficulty.BonusGranstMultiplier;

    private void OverrideBonusGrantsMultiplier(float newMultiplier)
    {
        CurrentDifficulty.BonusGranstMultiplier = newMultiplier;
    }

    public float GrantsDelayMultiplier => CurrentDifficulty.GrantsDelayMultiplier;

    private void OverrideGrantsDelayMultiplier(float newMultiplier)
    {
        CurrentDifficulty.GrantsDelayMultiplier = newMultiplier;
    }

    public float PriceMultiplier => CurrentDifficulty.PriceMultiplier;

    private void OverridePriceMultiplier(float newMultiplier)
    {
        CurrentDifficulty.PriceMultiplier = newMultiplier;
    }

    /// <summary>
    /// Each case forwards to a private setter that writes into CurrentDifficulty; any enum value
    /// without a case only logs an error and changes nothing.
    /// </summary>
    public void OverrideMultiplier(DifficultySetting setting, float newMultiplier)
    {
        switch (setting)
        {
            case DifficultySetting.NeedChange:
                OverrideNeedDeclineMultiplier(newMultiplier);
                break;
            
            case DifficultySetting.BillAmount:
                OverrideBillAmountMultiplier(newMultiplier);
                break;
            
            case DifficultySetting.BillDelay:
                OverrideBillDelayMultiplier(newMultiplier);
                break;
            
            case DifficultySetting.Price:
                OverridePriceMultiplier(newMultiplier);
                break;

            case DifficultySetting.BaseGrants:
                OverrideBaseGrantsMultiplier(newMultiplier);
                break;
            
            case DifficultySetting.BonusGrants:
                OverrideBonusGrantsMultiplier(newMultiplier);
                break;
            
            default:
                Debug.LogError($"Difficulty setting {setting} not implemented in OverrideMultiplier method.");
                break;
        }
    }
}
