/*
 * Turns a food bowl into a dispenser backed by a reserve tank. Fill adds food to the tank rather
 * than the bowl. Each Update mirrors the tank into save slot Int_3 and, when the bowl is low,
 * starts a coroutine that moves one unit from tank to bowl every 0.1 seconds. Amount, capacity and
 * fullness queries report the tank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutomaticFoodDispenser : FoodBowl
{
    [Space(10)]
    [Header("Automatic Food Dispenser Settings")]
    [SerializeField] int _tankCapacity;
    [SerializeField] int _tankAmount;

    bool _isFillingFromTank;
    Coroutine _fillBowlFromTankCoroutine;

    protected override void Update()
    {
        base.Update();

        // Copied every frame so the save data always holds the current tank level.
        _saveLoadInfo.Int_3 = _tankAmount;
        CheckIfBowlNeedsFilling();
    }

    public override void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        base.LoadInfo(saveLoadInfo);
        
        _tankAmount = saveLoadInfo.Int_3;
    }

    void CheckIfBowlNeedsFilling()
    {
        if (_foodAmount >= _maxFoodAmount) return;
        if (_tankAmount <= 0) return;
        if (InUse) return;
        // Both flags keep a second refill from starting while a refill or a manual fill is
        // running.
        if (_isBeingFilled || _isFillingFromTank) return;

        _fillBowlFromTankCoroutine = StartCoroutine(FillBowlFromTank());
    }

    public override void Fill(int value)
    {
        _tankAmount += value;
        TooltipsHandler.SetProgressBar((float)_tankAmount / _tankCapacity);
        _signalBus.Fire(new SetAdditionalStatusEvent { Value = _tankAmount, MaxValue = _tankCapacity, Target = transform });

        if (_animator)
        {
            _animator.SetBool("Open", true);
        }
        // Hides the dispenser and shows it again after 2 seconds. CancelInvoke restarts that delay
        // instead of queuing another reveal.
        HideSelf();

        CancelInvoke(nameof(UnhideSelf));
        Invoke(nameof(UnhideSelf), 2f);
    }

    IEnumerator FillBowlFromTank()
    {
        Pickable = false;
        _isFillingFromTank = true;
        while (_foodAmount < _maxFoodAmount && _tankAmount > 0)
        {
            _foodAmount++;
            _tankAmount--;
            // Realtime waits keep the refill pace independent of Time.timeScale.
            yield return new WaitForSecondsRealtime(0.1f);
        }

        _isFillingFromTank = false;
        // Clears InUse when the refill ends, whether the bowl is full or the tank is empty.
        InUse = false;
        Pickable = true;
    }

    public override bool WillBeFilled(int value)
    {
        if (_tankAmount == _tankCapacity) return false;
        // True only if this fill reaches capacity from below. For example, with capacity 10, a
        // tank at 7 and a value of 3, it returns true.
        return _tankAmount + value >= _tankCapacity;
    }

    public override void ResetFillAmount()
    {
        // The running refill is stopped before the tank is emptied, so it cannot keep moving food
        // afterwards.
        if (_fillBowlFromTankCoroutine != null)
        {
            StopCoroutine(_fillBowlFromTankCoroutine);
            _isFillingFromTank = false;
        }

        _tankAmount = 0;
        base.ResetFillAmount();
    }

    public override int GetAmount()
    {
        return _tankAmount;
    }

    public override int GetMaxAmount()
    {
        return _tankCapacity;
    }

    public override bool IsFull()
    {
        return _tankAmount == _tankCapacity;
    }
}
