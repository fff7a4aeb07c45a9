/*
 * Dispenses copies of a prefab: each use spawns _objInside 0.2 units above the box, makes the
 * player pick it up and lowers a remaining count that resets to _objCount on every enable. A box
 * with blood samplers also adjusts a shared syringe sampler count through events: +5 on enable, -5
 * on disable and -1 for each item taken. ShowInfo reports the number left, or Empty.
 */
using System;
using UnityEngine;
using Zenject;

public class Box : Interactable
{
    [SerializeField]
    private Interactable _objInside;
    [SerializeField]
    private bool _hasBloodSamplers;

    [SerializeField]
    private int _objCount = 5;
    /// <summary>
    /// Items left; reset to _objCount in OnEnable.
    /// </summary>
    private int _currCount = 5;

    [Inject]
    private readonly DiContainer _container;

    protected override void OnEnable()
    {
        base.OnEnable();
        _currCount = _objCount;

        if (!_hasBloodSamplers) return;

        _signalBus.Fire<ChangeSyringesSamplersCountEvent>(new ChangeSyringesSamplersCountEvent() { Value = 5 });
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        if (!_hasBloodSamplers) return;
        _signalBus.Fire<ChangeSyringesSamplersCountEvent>(new ChangeSyringesSamplersCountEvent(){Value = -5});
    }

    public override void Use()
    {
        TakeOutObject();
    }

    private void TakeOutObject()
    {
        var instObj = _container.InstantiatePrefabForComponent<Interactable>(_objInside, transform.position + Vector3.up * 0.2f, Quaternion.identity, null);
        _signalBus.Fire<ForceToPickUpObjectEvent>(new ForceToPickUpObjectEvent(){Object = instObj});
        if (_hasBloodSamplers)
        {
            _signalBus.Fire<ChangeSyringesSamplersCountEvent>(new ChangeSyringesSamplersCountEvent(){Value = -1});
        }

        _currCount--;
        // At zero the box stops being clickable.
        if (_currCount == 0)
        {
            Clickable = false;
        }

        // Integer arithmetic: with 3 left out of 5, 100 * 3 / 5 gives 60 percent.
        TooltipsHandler.SetProgressBar(100 * _currCount / _objCount, false, true);
        
        ShowInfo();
    }

    public override void ShowInfo()
    {
        base.ShowInfo();
        TooltipsHandler.SetWarningOnOver(_currCount == 0 ? "Empty" : "Items left: " + _currCount,
            _currCount == 0 ? Color.red : Color.white);
    }
}
