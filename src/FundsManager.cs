/*
 * Keeps the player's money: the available balance, the unpaid bill total (Remittance), Paid and
 * ReceivedFunds. Each frame, unless ToggleLockFundsProcessEvent has locked it, two countdowns run.
 * When the bill timer runs out, a bill is added to Remittance and announced by email. When the
 * grant timer runs out, a grant is computed, announced and credited. Bills are settled only in
 * TryToPayOffBills, which runs on PayRemittanceEvent or on a Finances email answer.
 * UpdateAccountState broadcasts all four totals. Save and Load copy those totals together with
 * both timers.
 */
using Zenject;
using UnityEngine;
using System;

public class FundsManager : MonoBehaviour
{
    [Inject]
    private readonly FundsSetting _fundsSetting;
    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject]
    private readonly GameDifficulty _gameDifficulty;
    [Inject]
    private readonly ShelterDatabase _shelterDatabase;
    [Inject]
    private readonly MyAnimalsDataBase _animalsDatabase;
    [Inject]
    private readonly ReputationManager _reputationManager;
    [Inject]
    private readonly GameplaySettings _gameplaySettings;
    [Inject]
    private readonly PlayerInfo _playerInfo;
    [Inject]
    private readonly Logger _logger;


    /// <summary>
    /// Set by ToggleLockFundsProcessEvent. While it is true, Update skips both countdowns, so the
    /// bill and grant timers freeze.
    /// </summary>
    private bool _locked;
    /// <summary>
    /// Makes EnableInfiniteFunds apply the 9999999 balance once. This class never clears the flag.
    /// </summary>
    private bool _infiniteFundsEnabled;
    /// <summary>
    /// These are cooldown flags. While one is set, its email is not sent again, and an Invoke
    /// clears it after the matching delay below.
    /// </summary>
    private bool _noEnoughMoneyBlock;
    private bool _noBillsToPayBlock;
    /// <summary>
    /// Seconds before another not-enough-money or no-bills email may be sent.
    /// </summary>
    private const float _noEnoughMoneyDelay = 5;
    private const float _noBillsToPayDelay = 5;

    /// <summary>
    /// No lower bound is enforced here: Buy and ChangeFunds subtract without checking, so the
    /// balance can drop below zero.
    /// </summary>
    public int AvailableFunds { get; private set; }
    /// <summary>
    /// Sum of unpaid bills. Each new bill adds to it, and a successful payoff sets it back to zero.
    /// </summary>
    public int Remittance { get; private set; }
    public int Paid { get; private set; }
    /// <summary>
    /// Grows only from positive changes passed with received true. Purchases and refunds are not
    /// counted.
    /// </summary>
    public int ReceivedFunds { get; private set; }

    /// <summary>
    /// Seconds until the next grant. It counts down only while funds are unlocked and the player is
    /// not AFK.
    /// </summary>
    private float _grantTimer = 10f;
    /// <summary>
    /// Seconds until the next bill. Start replaces the serialized value with a random delay.
    /// </summary>
    [SerializeField]
    private float _billsTimer = 10f;

    /// <summary>
    /// Each subscription here is paired with an unsubscription in OnDisable, so handlers must be
    /// added to or removed from both.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<PayRemittanceEvent>(PayRemittance);
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<AnswerEmailEvent>(EmailAnswer);
        _signalBus.Subscribe<ToggleLockFundsProcessEvent>(LockFundProcess);
        _signalBus.Subscribe<AddFundsEvent>(AddFunds);
        _signalBus.Subscribe<ForceToPassGrantsEvent>(ForceToCreateNewGrant);
        _signalBus.Subscribe<RefreshSettingsEvent>(EnableInfiniteFunds);
        _signalBus.Subscribe<FirstLoadGameEvent>(SetupAfterGameIsLoaded);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PayRemittanceEvent>(PayRemittance);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<AnswerEmailEvent>(EmailAnswer);
        _signalBus.Unsubscribe<ToggleLockFundsProcessEvent>(LockFundProcess);
        _signalBus.Unsubscribe<AddFundsEvent>(AddFunds);
        _signalBus.Unsubscribe<ForceToPassGrantsEvent>(ForceToCreateNewGrant);
        _signalBus.Unsubscribe<RefreshSettingsEvent>(EnableInfiniteFunds);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(SetupAfterGameIsLoaded);

    }

    /// <summary>
    /// Both timers get random first delays. The bill range is scaled by BillDelayMultiplier, but
    /// this first grant delay is not scaled by GrantsDelayMultiplier, unlike the later ones set in
    /// GrantCountdown.
    /// </summary>
    private void Start()
    {
        float minBillDelay = _fundsSetting.BillingFrequencyMin * _gameDifficulty.BillDelayMultiplier;
        float maxBillDelay = _fundsSetting.BillingFrequencyMax * _gameDifficulty.BillDelayMultiplier;
        _billsTimer = UnityEngine.Random.Range(minBillDelay, maxBillDelay);
        _grantTimer = UnityEngine.Random.Range(_fundsSetting.MinGrantInterval, _fundsSetting.MaxGrantInterval);
        // Without a save, the starting balance is applied at once. Otherwise
        // SetupAfterGameIsLoaded runs on FirstLoadGameEvent and Load runs on SecondLoadGameEvent.
        if (!_saveLoadGameManager.IsGameSaved())
        {
            SetupAfterGameIsLoaded();
        }
        // SetupAfterGameIsLoaded does not broadcast the starting balance, so this delayed call is
        // what first publishes it.
        Invoke(nameof(UpdateAccountState), 0.1f);
        if (_gameplaySettings.InfinityMoney)
        {
            EnableInfiniteFunds();
        }
    }

    private void Update()
    {
        if (_locked)
        {
            return;
        }

        BillCountdown();
        GrantCountdown();
    }

    /// <summary>
    /// Amounts over 1 000 000 are logged but still charged, and negative amounts are logged and
    /// skipped. There is no AbleToPay check: Buy(50) with 20 available leaves -30.
    /// </summary>
    public void Buy(int value)
    {
        if (value > 1000000)
            Debug.LogException(new Exception($"Buy value is {value} and can`t be higher than 1 000 000, current available funds is {AvailableFunds}"));
        if (value < 0)
        {
            Debug.LogException(new Exception($"Buy value is {value} and can`t be negative, current available funds is {AvailableFunds}"));
            return;
        }
        ChangeFunds(-value, false);
    }

    /// <summary>
    /// Uses the same limits as Buy. The amount is added with received false, so a refund raises
    /// AvailableFunds without counting toward ReceivedFunds.
    /// </summary>
    public void Refund(int value)
    {
        if (value > 1000000)
            Debug.LogException(new Exception($"Refund value is {value} and can`t be higher than 1 000 000, current available funds is {AvailableFunds}"));
        if (value < 0)
        {
            Debug.LogException(new Exception($"Refund value is {value} and can`t be negative, current available funds is {AvailableFunds}"));
            return;
        }
        ChangeFunds(value, false);
    }

    /// <summary>
    /// True when the balance covers value or infinite money is on. For example, 100 available and
    /// value 100 gives true.
    /// </summary>
    public bool AbleToPay(int value)
    {
        return AvailableFunds >= value || _gameplaySettings.InfinityMoney ;
    }

    /// <summary>
    /// The event amount is passed with the default received true, so a positive amount counts
    /// toward ReceivedFunds.
    /// </summary>
    public void AddFunds(AddFundsEvent myEvent)
    {
        ChangeFunds(myEvent.Value);
    }

    /// <summary>
    /// With infinite money nothing changes and nothing is broadcast. A negative value forces
    /// received false. For example, ChangeFunds(200) from 50 leaves AvailableFunds at 250 and adds
    /// 200 to ReceivedFunds.
    /// </summary>
    public void ChangeFunds(int value, bool received = true)
    {
        if (_gameplaySettings.InfinityMoney)
        {
            return;
        }

        if (value < 0)
        {
            Paid += value;
            received = false;
        }

        if (received)
        {
            ReceivedFunds += value;
        }
        AvailableFunds += value;
        UpdateAccountState();

        _logger.Log(LogType.Log, "Funds Manager", this, $"Funds CHANGED by: {value}. Funds available after the change: {AvailableFunds}");
    }

    /// <summary>
    /// Sets the balance to StartFunds, or turns on infinite funds instead when that setting is on.
    /// </summary>
    private void SetupAfterGameIsLoaded()
    {
        if (_gameplaySettings.InfinityMoney)
        {
            EnableInfiniteFunds();
            return;
        }
        AvailableFunds = _fundsSetting.StartFunds;
    }

    /// <summary>
    /// Also runs on RefreshSettingsEvent, so turning InfinityMoney on during play takes effect.
    /// After the first call the guard flag makes later calls do nothing.
    /// </summary>
    private void EnableInfiniteFunds()
    {
        if (_infiniteFundsEnabled)
        {
            return;
        }
        if (!_gameplaySettings.InfinityMoney)
        {
            return;
        }
        AvailableFunds = 9999999;
        _infiniteFundsEnabled = true;
        _logger.Log(LogType.Log, "Funds Manager", this, $"Infinite funds ENABLED.");
        UpdateAccountState();
    }

    private void LockFundProcess(ToggleLockFundsProcessEvent myEvent)
    {
        _locked = myEvent.Lock;
    }

    #region Bills
    /// <summary>
    /// The higher reputation level of the Main and Horses shelters indexes BillsPerReputation
    /// directly, so that table needs an entry for every level that can be reached.
    /// </summary>
    private void GenerateNewBill()
    {
        int currentReputationLevel = Mathf.Max(
            _reputationManager.GetReputationLevel(ShelterName.Main),
            _reputationManager.GetReputationLevel(ShelterName.Horses));

        int reputationLevel = currentReputationLevel;
        int minRemittance = _fundsSetting.BillsPerReputation[reputationLevel].x;
        int maxRemittance = _fundsSetting.BillsPerReputation[reputationLevel].y;

        // The int overload of Random.Range excludes the max, so (100, 200) gives 100 to 199. A
        // roll of 150 with a multiplier of 1.5 rounds to 225.
        int newRemittance = Mathf.RoundToInt(UnityEngine.Random.Range(minRemittance, maxRemittance) * _gameDifficulty.BillAmountMultiplier);
        // Bills build up, and the email shows the new total Remittance, not just this bill.
        Remittance += newRemittance;
        _signalBus.Fire<SendEmailEvent>(new SendEmailEvent(TranslationKeys.EnergyBill) 
        {
            DoNotBlockAnswer = true,
            Answer = new EmailAnswer { Positive = TranslationKeys.AnswerPayBills, AnswerTo = EmailAnswerTo.Finances },
            Type = EmailType.Finances,
            ContentParameters = new TranslationParameter[1]
            {
                new TranslationParameter(TranslationKeys.AmountKey, Remittance)
            }
        });
        _logger.Log(LogType.Log, "Funds Manager", this, $"New bill GENERATED. Remittance: {Remittance}");
        UpdateAccountState();
    }

    private void PayRemittance(PayRemittanceEvent myEvent)
    {
        TryToPayOffBills();
    }

    /// <summary>
    /// Only answers addressed to Finances lead to a payment attempt, and the bill and money-status
    /// emails offer such an answer.
    /// </summary>
    private void EmailAnswer(AnswerEmailEvent answer)
    {
        if (answer.AnswerTo != EmailAnswerTo.Finances)
        {
            return;
        }
        TryToPayOffBills();
    }

    /// <summary>
    /// Pays the whole outstanding total or nothing. With Remittance 300 and 250 available, it sends
    /// the not-enough-money email and leaves both values unchanged. With infinite money, AbleToPay
    /// passes and ChangeFunds does nothing, so bills are cleared at no cost.
    /// </summary>
    private void TryToPayOffBills()
    {
        if (Remittance <= 0)
        {
            NoBillsToPay();
        }
        else if (!AbleToPay(Remittance))
        {
            NotEnoughMoney();
        }
        else
        {
            ChangeFunds(-Remittance);
            Paid += Remittance;
            Remittance = 0;
            UpdateAccountState();
        }
    }

    /// <summary>
    /// Repeated attempts inside _noEnoughMoneyDelay send no extra email. Invoke runs on scaled
    /// time, so while timeScale is 0 the cooldown does not run out.
    /// </summary>
    private void NotEnoughMoney()
    {
        if (_noEnoughMoneyBlock)
        {
            return;
        }
        _noEnoughMoneyBlock = true;
        Invoke(nameof(AllowToSendNoMoneyEmail), _noEnoughMoneyDelay);
        _signalBus.Fire<SendEmailEvent>(new SendEmailEvent(TranslationKeys.MoneyStatusEmail) 
        {
            DoNotBlockAnswer = true,
            Answer = new EmailAnswer { Positive = TranslationKeys.AnswerPayBills, AnswerTo = EmailAnswerTo.Finances },
            Type = EmailType.Finances
        });
    }

    private void AllowToSendNoMoneyEmail()
    {
        _noEnoughMoneyBlock = false;
    }

    /// <summary>
    /// Uses the same cooldown scheme as NotEnoughMoney, and the email shows the current
    /// AvailableFunds.
    /// </summary>
    private void NoBillsToPay()
    {
        if (_noBillsToPayBlock)
        {
            return;
        }
        _noBillsToPayBlock = true;
        Invoke(nameof(AllowToSendNoBillsEmail), _noBillsToPayDelay);
        TranslationParameter[] contentParameters = new TranslationParameter[1];
        contentParameters[0] = new TranslationParameter(TranslationKeys.AmountKey, AvailableFunds);
        _signalBus.Fire<SendEmailEvent>(new SendEmailEvent(TranslationKeys.NoBillsEmail) 
        { 
            Type = EmailType.Finances,
            ContentParameters = contentParameters
        });
    }

    private void AllowToSendNoBillsEmail()
    {
        _noBillsToPayBlock = false;
    }

    #endregion

    #region Grants
    /// <summary>
    /// The base amount comes from GrantsPerReputation at the top reputation level minus one,
    /// clamped to 1..5. Index 0 is never used: levels 0 to 2 all use index 1, and levels 6 and
    /// above use index 5.
    /// </summary>
    private void GenerateNewGrant()
    {
        int curRepLvlSnd = Mathf.Max(_reputationManager.GetReputationLevel(ShelterName.Main),
            _reputationManager.GetReputationLevel(ShelterName.Horses));

        int halfRep = Mathf.Clamp(curRepLvlSnd - 1, 1,5);        

        int minGrant = _fundsSetting.GrantsPerReputation[halfRep].x;
        int maxGrant = _fundsSetting.GrantsPerReputation[halfRep].y;

        int newGrant = UnityEngine.Random.Range(minGrant, maxGrant);

        // Bonuses are added before the difficulty multiplier. For example, base 500, 4 animals at
        // 10, level 3 at 20 and a shower bonus of 50 with no surgery gives 650, and a multiplier
        // of 1.2 makes it 780.
        int amountOfPets =  _animalsDatabase.GetAnimalsCount() * _fundsSetting.BonusPerAnimal;
        int reputationLevelBonus = curRepLvlSnd * _fundsSetting.BonusPerReputationLevel;
        int availabilityOfWashingModule = _shelterDatabase.GetNumberOfModulesOfType(ModuleFunctionType.Shower) > 0
            ? _fundsSetting.BonusForWashingModule : 0;
        int availabilityOfVet = _shelterDatabase.GetNumberOfModulesOfType(ModuleFunctionType.Surgery) > 0
            ? _fundsSetting.BonusForVet : 0;
        int totalBonus = amountOfPets + reputationLevelBonus + availabilityOfWashingModule + availabilityOfVet;
        newGrant += totalBonus;

        newGrant = Mathf.RoundToInt(newGrant * _gameDifficulty.BaseGrantsMultiplier);
        _signalBus.Fire<SendEmailEvent>(new SendEmailEvent(TranslationKeys.FundationEmail) 
        {
            Type = EmailType.Finances,
            ContentParameters = new TranslationParameter[1]
            {
                new TranslationParameter(TranslationKeys.AmountKey, newGrant)
            }
        });
        _logger.Log(LogType.Log, "Funds Manager", this, $"New grant GENERATED. Grant amount: {newGrant}");
        // Credited with received true, so the grant counts toward ReceivedFunds.
        ChangeFunds(newGrant);
    }

    /// <summary>
    /// With the timer at zero, the next unlocked Update where the player is not AFK generates a
    /// grant.
    /// </summary>
    private void ForceToCreateNewGrant()
    {
        _grantTimer = 0;
    }

    /// <summary>
    /// Stops while the player is AFK, which bills do not. Time.deltaTime is scaled, so this
    /// countdown and the bill countdown both stop when timeScale is 0.
    /// </summary>
    private void GrantCountdown()
    {
        if (_playerInfo.AFK)
        {
            return;
        }
        if (_grantTimer > 0)
        {
            _grantTimer -= Time.deltaTime; 
            return;
        } 
        _grantTimer = UnityEngine.Random.Range(_fundsSetting.MinGrantInterval, _fundsSetting.MaxGrantInterval) * _gameDifficulty.GrantsDelayMultiplier;
        GenerateNewGrant();
    }

    /// <summary>
    /// Whatever amount the timer has gone below zero is dropped when it is reset, not carried into
    /// the next interval.
    /// </summary>
    private void BillCountdown()
    {
        if (_billsTimer > 0)
        {
            _billsTimer -= Time.deltaTime;
            return;
        } 
        float minBillDelay = _fundsSetting.BillingFrequencyMin * _gameDifficulty.BillDelayMultiplier;
        float maxBillDelay = _fundsSetting.BillingFrequencyMax * _gameDifficulty.BillDelayMultiplier;
        _billsTimer = UnityEngine.Random.Range(minBillDelay, maxBillDelay);
        GenerateNewBill();
    }
    #endregion

    /// <summary>
    /// Sends all four totals every time, so listeners always get the full state rather than a
    /// change.
    /// </summary>
    private void UpdateAccountState()
    {
        _signalBus.Fire<UpdateAccountStateEvent>(new UpdateAccountStateEvent(AvailableFunds, Remittance, ReceivedFunds, Paid));
    }

    #region Loading/Saving/Initializing
    /// <summary>
    /// The grant timer is stored as DonationTimer, and Load reads that same field back into
    /// _grantTimer.
    /// </summary>
    private void Save()
    {
        FundsSaveInfo fundsSaveInfo = new FundsSaveInfo()
        {
            AvailableFunds = AvailableFunds,
            BillsTimer = _billsTimer,
            DonationTimer = _grantTimer,
            Paid = Paid,
            ReceivedFunds = ReceivedFunds,
            Remittance = Remittance
        };
        _saveLoadGameManager.SaveData.FundsSave = fundsSaveInfo;
    }

    /// <summary>
    /// When the save has no funds entry, the values set earlier, such as StartFunds, are kept and
    /// nothing is broadcast.
    /// </summary>
    private void Load()
    {
        if (_saveLoadGameManager.SaveData.FundsSave == null)
        {
            return;
        }
        AvailableFunds = _saveLoadGameManager.SaveData.FundsSave.AvailableFunds;
        _billsTimer = _saveLoadGameManager.SaveData.FundsSave.BillsTimer;
        _grantTimer = _saveLoadGameManager.SaveData.FundsSave.DonationTimer;
        Paid = _saveLoadGameManager.SaveData.FundsSave.Paid;
        ReceivedFunds = _saveLoadGameManager.SaveData.FundsSave.ReceivedFunds;
        Remittance = _saveLoadGameManager.SaveData.FundsSave.Remittance;
        UpdateAccountState();
    }
    #endregion
}
