/*
 * Inspector-editable money settings: starting funds, per-reputation bill and grant pairs, bonuses
 * and interval ranges.
 */
using System;
using UnityEngine;

[Serializable]
public class FundsSetting
{
    public int StartFunds = 10000;

    /// <summary>
    /// Five entries by default.
    /// </summary>
    public Vector2Int[]
        BillsPerReputation = new Vector2Int[5]; 

    public Vector2Int[]
        GrantsPerReputation = new Vector2Int[5];

    public int BonusPerAnimal = 50;
    public int BonusPerReputationLevel = 500;

    public float MinGrantInterval = 100;
    
    public float MaxGrantInterval = 300;

    /// <summary>
    /// 60 * 30 and 60 * 40 give 1800 and 2400.
    /// </summary>
    public float BillingFrequencyMin = 60 * 30;
    public float BillingFrequencyMax = 60 * 40;


    public int BonusForWashingModule;
    public int BonusForVet;

    public int BonusForCatRun;
    public int BonusForDogRun;
}
