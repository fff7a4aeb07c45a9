/*
 * Tracks dirt build-up for one cage. CageDirtying sources register through AddDirty and
 * RemoveDirty, each counted once, and raise the spawn rate (_dirtyingScale) and the dirt points.
 * Every frame Dirting counts a timer down at that rate and calls DirtAtRandomPoint on the linked
 * DirtInCage when the timer runs out, while CalculateFinalDirtPoints eases the reported points
 * toward a target built from points and cleanliness. Cleanliness percent comes in through
 * PassCageCleanlinessEvent and is reported for GetWholeCageCleanlinessEvent when the shelter name
 * matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CageDirtiness : MonoBehaviour
{
    [SerializeField] private DirtInCage _dirt;
    [SerializeField] private float _pointsSpeed = 3;
    [SerializeField] private float _dirtingDelay = 50;

    [Range(0, 100)]
    private float _cleanliness = 100;
    private float _maxCageDirtPoints = 30;
    [SerializeField] private float _dirtyingScale;
    [Inject] private readonly SignalBus _signalBus;
    private List<CageDirtying> _dirtying = new List<CageDirtying>();
    private float _dirtPoints;
    private float _finalDirtPoints;
    private float _dirtingTimer;
    public float Cleaness { get { return _cleanliness; } }
    public float FinalDirtPoints { get { return _finalDirtPoints; } }

    public DirtInCage Dirt { get { return _dirt; } }

    [Inject]
    private void Initialize()
    {
        // Needs a parent; searches the parent's children, including inactive ones, for the dirt
        // surface and links that surface back to this component.
        _dirt = gameObject.transform.parent.GetComponentInChildren<DirtInCage>(true);
        _dirt.AssignCageDirtiness(this);
    }

    private void Start()
    {

    }

    private void OnEnable()
    {
        _signalBus.Subscribe<PassCageCleanlinessEvent>(ReadCleanlinessPercent);
        _signalBus.Subscribe<GetWholeCageCleanlinessEvent>(PassCleanlinessToControll);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassCageCleanlinessEvent>(ReadCleanlinessPercent);
        _signalBus.Unsubscribe<GetWholeCageCleanlinessEvent>(PassCleanlinessToControll);
    }
    private void Update()
    {
        Dirting();
        CalculateFinalDirtPoints();
    }



    /// <summary>
    /// A caller already in the list is ignored, so one source cannot add its rate or points twice.
    /// </summary>
    public void AddDirty(float dirty, float points, CageDirtying caller)
    {
        if (_dirtying.Contains(caller)) { return; }
        _dirtying.Add(caller);
        _dirtyingScale += dirty;
        _dirtPoints += points;
    }

    /// <summary>
    /// Unknown callers are ignored; rate and points are clamped at zero after subtracting.
    /// </summary>
    public void RemoveDirty(float dirty, float points, CageDirtying caller)
    {
        if (!_dirtying.Contains(caller)) { return; }
        _dirtying.Remove(caller);
        _dirtyingScale -= dirty;
        if (_dirtyingScale < 0f) { _dirtyingScale = 0f; }
        _dirtPoints -= points;
        if (_dirtPoints < 0f) { _dirtPoints = 0f; }
    }

    /// <summary>
    /// The target is dirt points plus up to 30 extra for lack of cleanliness; with cleanliness 50
    /// and 10 points the target is 10 + 15 = 25. Velocity restarts at zero every frame, and the
    /// smooth time shrinks as cleanliness falls.
    /// </summary>
    private void CalculateFinalDirtPoints()
    {
        var velocity = 0f;
        _finalDirtPoints = Mathf.SmoothDamp(_finalDirtPoints, _dirtPoints + Mathf.Lerp(_maxCageDirtPoints, 0, _cleanliness / 100),
            ref velocity, Mathf.Lerp(0, 100, _cleanliness / 100) * Time.deltaTime / _pointsSpeed);
    }

    /// <summary>
    /// Stops at zero cleanliness or zero rate. For example, a delay of 50 and a rate of 2 gives a
    /// new dirt spot about every 25 s; with the timer at 0 the first spot appears at once.
    /// </summary>
    private void Dirting()
    {
        if (_cleanliness == 0) { return; }
        if (_dirtyingScale == 0) { return; };
        if (_dirtingTimer > 0)
        {
            _dirtingTimer -= Time.deltaTime * _dirtyingScale;
        }
        else
        {
            _dirtingTimer = _dirtingDelay;
            _dirt.DirtAtRandomPoint();
        }
    }

    //Applied to cage
    private void ReadCleanlinessPercent(PassCageCleanlinessEvent myEvent)
    {
        // There is no filter, so every enabled instance takes the fired value.
        _cleanliness = myEvent.Cleanliness;
    }

    /// <summary>
    /// Adds this cage's cleanliness only when the dirt surface has item info with a location
    /// checker in the requested shelter.
    /// </summary>
    private void PassCleanlinessToControll(GetWholeCageCleanlinessEvent myEvent)
    {
        if (_dirt == null)
        {
            return;
        }

        if (!_dirt.HasItemInfo())
        {
            return;
        }

        if (_dirt.GetItemInfo().LocationChecker == null)
        {
            return;
        }

        if (myEvent.ShelterName != _dirt.GetItemInfo().LocationChecker.ShelterName)
        {
            return;
        }

        myEvent.AddCageCleanliness(_cleanliness);
    }

    /// <summary>
    /// True when any registered dirt source is marked as excrement.
    /// </summary>
    public bool HasExcrementInside()
    {
        if (_dirtying.Find( dirt => dirt.IsAnExcrement == true)!=null)
        {
            return true;
        }
        return false;
    }
}
