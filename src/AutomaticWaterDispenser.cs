/*
 * Turns a water bowl into a dispenser backed by a reserve tank. Fill adds water to the tank, and
 * Update saves the tank level to Int_2. When the bowl is below max, Update starts a coroutine that
 * moves one unit from tank to bowl every 0.1 seconds of real time. Amount, capacity and fullness
 * queries report the tank, not the bowl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutomaticWaterDispenser : WaterBowl
{
    [Space(10)]
    [Header("Automatic Water Dispenser Settings")]
    [SerializeField] int _tankCapacity;
    [SerializeField] int _tankAmount;
    
    bool _isFillingFromTank;
    
    protected override void Update()
    {
        base.Update();

        _saveLoadInfo.Int_2 = _tankAmount;
        CheckIfBowlNeedsFilling();
    }

    public override void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        base.LoadInfo(saveLoadInfo);
        
        _tankAmount = saveLoadInfo.Int_2;
    }

    void CheckIfBowlNeedsFilling()
    {
        if (_water >= _maxWater) return;
        if (_tankAmount <= 0) return;
        if (InUse) return;
        // Both flags keep a second refill from starting alongside a manual fill or a running
        // refill.
        if (_isBeingFilled || _isFillingFromTank) return;

        StartCoroutine(FillBowlFromTank());
    }
    
    public override void Fill(int value)
    {
        _tankAmount += value;
        TooltipsHandler.SetProgressBar((float)_tankAmount / _tankCapacity);
        HideSelf();
        _signalBus.Fire(new SetAdditionalStatusEvent { Value = _tankAmount, MaxValue = _tankCapacity, Target = transform });
        if (_animator)
        {
            _animator.SetBool("Open", true);
        }
        // CancelInvoke restarts the 2-second delay, so repeated fills show the dispenser only
        // once.
        CancelInvoke(nameof(UnhideSelf));
        Invoke(nameof(UnhideSelf), 2f);
    }

    IEnumerator FillBowlFromTank()
    {
        Pickable = false;
        _isFillingFromTank = true;
        while (_water < _maxWater && _tankAmount > 0)
        {
            _water++;
            _tankAmount--;
            yield return new WaitForSecondsRealtime(0.1f);
        }
        
        _isFillingFromTank = false;
        // Clears InUse when the loop stops, whether the bowl is full or the tank is empty.
        InUse = false;
        Pickable = true;
    }

    public override bool WillBeFilled(int value)
    {
        if (_tankAmount == _tankCapacity) return false;
        // A tank already at capacity reports false. Otherwise, a tank of 4 with capacity 10
        // returns true for a value of 6 or more.
        return _tankAmount + value >= _tankCapacity;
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
