using System;

/// <summary>
/// Funds totals and the timers for donations and bills.
/// </summary>
[Serializable]
public class FundsSaveInfo
{
    public int AvailableFunds;
    public int Remittance;
    public int Paid;
    public int ReceivedFunds;
    public float DonationTimer;
    public float BillsTimer;
}
    
[Serializable]
public class PrologueSaveCounter
{
    /// <summary>
    /// AnimalsToTakeLimiter stores its remaining limit here, not the number of animals taken.
    /// </summary>
    public int Counter;
}
