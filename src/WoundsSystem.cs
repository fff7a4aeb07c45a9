/*
 * Manages the wounds and stuck items on one animal. New ones are created from a random prefab at a
 * random skin point, either through CreateWoundEvent and StickItemEvent signals received while
 * enabled, or through Initialize, and each also adds the matching disease. Saves record the prefab
 * list index, skin point id and state as an int, and LoadWounds rebuilds from those records,
 * replaying the cut-out and plaster steps for wounds. Healing tools find targets with the
 * nearest-by-state queries, and a stuck item that is taken out is removed here and its skin point
 * returned to the point database.
 */
using System;
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

[RequireComponent(typeof(AnimalInfo))]
public class WoundsSystem : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _woundsPref = new List<GameObject>();

    [SerializeField]
    private List<GameObject> _itemsToStick = new List<GameObject>();

    private List<Wound> _wounds = new List<Wound>();
    private List<StuckItem> _stuckItems = new List<StuckItem>();
    [SerializeField]
    private LayerMask _animalsMask = ~0;
    public float WoundChance;
    public float PoundChance;

    [Inject]
    private readonly AnimalDataBasePointsOnSkin _pointDatabase;

    [Inject]
    private readonly DiContainer _container;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly AnimalInfo _animal;

    [Inject]
    private readonly ItemsFiles _items;

    [Inject]
    private readonly Logger _logger;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // The subscriptions exist only while the component is enabled, so signals fired while it
        // is disabled create nothing.
        _signalBus.Subscribe<CreateWoundEvent>(TryToAddWound);
        _signalBus.Subscribe<StickItemEvent>(TryStickItem);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<CreateWoundEvent>(TryToAddWound);
        _signalBus.Unsubscribe<StickItemEvent>(TryStickItem);
    }

    /// <summary>
    /// Each flag adds at most one wound or one stuck item; with both flags false, nothing happens.
    /// </summary>
    public void Initialize(bool makeWound = false, bool poundItem = false)
    {
        if (makeWound)
            TryToAddWound();

        if (poundItem)
            TryStickItem();
    }

    /// <summary>
    /// Returns the closest wound whose state equals healingState, or null when none match. Squared
    /// distances keep the same ordering without a square root. Only a strictly greater distance is
    /// skipped, so a later wound at an equal distance replaces an earlier one.
    /// </summary>
    public Wound NearestWound(Vector3 myPoint, HealingWoundState healingState = HealingWoundState.Wound)
    {
        float shortestDist = Mathf.Infinity;
        int id = -1;
        for (int i = 0; i < _wounds.Count; i++)
        {
            // Every listed wound needs a live WoundObject here, because Position is null
            // otherwise.
            float dist = Vector3.SqrMagnitude(myPoint - _wounds[i].Position.position);

            if (dist > shortestDist)
                continue;

            if (_wounds[i].CurrentState != healingState)
                continue;

            shortestDist = dist;
            id = i;
        }

        if (id == -1)
            return null;

        return _wounds[id];
    }

    /// <summary>
    /// Runs the same search as NearestWound, over stuck items, using each item's position and
    /// pounded state.
    /// </summary>
    public StuckItem NearestPoundedItem(Vector3 myPoint, HealingPoundedState healingState = HealingPoundedState.Pounded)
    {
        float shortestDist = Mathf.Infinity;
        int id = -1;
        for (int i = 0; i < _stuckItems.Count; i++)
        {
            float dist = Vector3.SqrMagnitude(myPoint - _stuckItems[i].Item.transform.position);

            if (dist > shortestDist)
                continue;

            if (_stuckItems[i].CurrState != healingState)
                continue;

            shortestDist = dist;
            id = i;
        }

        if (id == -1)
            return null;

        return _stuckItems[id];
    }

    /// <summary>
    /// Returns true whenever any stuck item is still in the list; taken-out items are removed in
    /// StuckItemTakenOut, so they no longer count.
    /// </summary>
    public bool IsPounded()
    {
        if (_stuckItems.Count > 0)
            return true;

        return false;
    }

    public bool HasBrokenLimb()
    {
        if (_woundsPref.Count > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Restores saved wounds and stuck items. The mesh collider is switched on first because
    /// LoadShavedPlaceAround reads the raycast texture coordinate, which Unity fills only for
    /// MeshCollider hits. Afterwards the general collider is restored unless the animal is on a
    /// station.
    /// </summary>
    public void LoadWounds(WoundsSaveSystem[] wounds, WoundsSaveSystem[] stuckItems)
    {
        _animal.Interaction.ChangeToMeshCollider(true);
        for (int i = 0; i < wounds.Length; i++)
        {
            // Every wound that is not yet plastered brings back the wound disease.
            if (wounds[i].State != (int)HealingWoundState.Plastered)
                _animal.DiseasesController.AddDisease(Diseases.Wound, true);

            // The stored ids must still match the skin point database and the prefab list order,
            // since both are used as lookups on load.
            var point = _pointDatabase.GetSkinPointOfID(wounds[i].WoundTransformID);
            AddWoundOfIDInPoint(wounds[i].WoundObjID, point, (HealingWoundState)wounds[i].State);
        }

        for (int i = 0; i < stuckItems.Length; i++)
        {
            // Only items still in the Pounded state bring back the tick disease.
            if (stuckItems[i].State == (int)HealingPoundedState.Pounded)
                _animal.DiseasesController.AddDisease(Diseases.Tick, true);

            var point = _pointDatabase.GetSkinPointOfID(stuckItems[i].WoundTransformID);
            StickItemOfIDInPoint(stuckItems[i].WoundObjID, point, (HealingPoundedState)stuckItems[i].State);
        }

        if (!_animal.Interaction.IsOnSomeStation)
            _animal.Interaction.ChangeToGeneralCollider();
    }

    /// <summary>
    /// Creates one record per wound, in list order; SaveStuckItems stores stuck items the same way
    /// using the same record type.
    /// </summary>
    public WoundsSaveSystem[] SaveWounds()
    {
        var save = new List<WoundsSaveSystem>();

        for (int i = 0; i < _wounds.Count; i++)
        {
            var wound = new WoundsSaveSystem();

            wound.WoundObjID = _wounds[i].ObjectID;
            wound.WoundTransformID = _wounds[i].TransformID;
            wound.State = (int)_wounds[i].CurrentState;

            save.Add(wound);
        }

        return save.ToArray();
    }

    public WoundsSaveSystem[] SaveStuckItems()
    {
        var save = new List<WoundsSaveSystem>();

        for (int i = 0; i < _stuckItems.Count; i++)
        {
            var item = new WoundsSaveSystem();

            item.WoundObjID = _stuckItems[i].ObjectID;
            item.WoundTransformID = _stuckItems[i].TransformID;
            item.State = (int)_stuckItems[i].CurrState;


            save.Add(item);
        }

        return save.ToArray();
    }

    #region Random method

    private void TryStickItem()
    {
        if (_itemsToStick.Count == 0)
            return;

        // The int overload of Random.Range excludes its maximum, so the index always falls inside
        // the list; with three items it is 0, 1 or 2.
        int itemID = UnityEngine.Random.Range(0, _itemsToStick.Count);
        _animal.DiseasesController.AddDisease(Diseases.Tick, false);
        // The skin point taken here is handed back in StuckItemTakenOut through the item's
        // TransformID.
        StickItemOfIDInPoint(itemID, _pointDatabase.GetRandomTransform());
    }

    private void StickItemOfIDInPoint(int id, SkinPoint point, HealingPoundedState healingPoundedState = HealingPoundedState.Pounded)
    {
        // The item is parented to the skin point. The StuckItem is then pounded, which moves it to
        // Pounded, and it stores the prefab index and the skin point id that saves use.
        var wound = _container.InstantiatePrefab(_itemsToStick[id],
                                 point.myTransform);
        var wounding = new StuckItem(wound, this);

        // Scaled by the interaction's ScaleOfInteractables, the same way wounds and plasters are.
        wound.transform.localScale = Vector3.one * _animal.Interaction.ScaleOfInteractables;
        wounding.PoundItem(wound, this);
        wounding.SetIDs(id, point.id);

        _stuckItems.Add(wounding);

        var logDescription = "New \"Pound Item\"";
        if (wounding != null)
            logDescription += $" (\"{wounding.Item.name}\")";
        logDescription += " INSERTED (\"stuck\")";
        if (_animal != null)
            logDescription += $" into {_animal.Type} named \"{_animal.Name}\"";
        _logger.Log(LogType.Log, "Wound System",
             this, logDescription, "", "StickItemOfIDInPoint"); // PassLogger
    }

    private void TryToAddWound()
    {
        if (_woundsPref.Count == 0)
            return;

        int woundID = UnityEngine.Random.Range(0, _woundsPref.Count);
        _animal.DiseasesController.AddDisease(Diseases.Wound, false);
        AddWoundOfIDInPoint(woundID, _pointDatabase.GetRandomTransform());
    }

    private void AddWoundOfIDInPoint(int id, SkinPoint point, HealingWoundState healingWoundState = HealingWoundState.Wound)
    {
        // Placed at the skin point's position and rotation and parented to it, so it follows the
        // animal.
        var wound = _container.InstantiatePrefab(_woundsPref[id],
                            point.myTransform.position,
                            point.myTransform.rotation,
                            point.myTransform);

        wound.transform.localScale = Vector3.one * _animal.Interaction.ScaleOfInteractables;
        // If the wound has a decal projector, it is enlarged by the skin point's local x scale; a
        // point scaled by 2 doubles the projected size.
        TryToRescaleWoundsDecal(wound.transform, point.myTransform.localScale.x);

        var wounding = new Wound(wound);
        wounding.SetIDs(id, point.id);

        _wounds.Add(wounding);

        var logDescription = "New Wound";
        if (wounding != null)
            logDescription += $" (\"Name: {wounding.WoundObject.name}, ID: {wounding.ObjectID}\")";
        logDescription += " CREATED";

        if (_animal != null)
            logDescription += $" in {_animal.Type} named \"{_animal.Name}\"";

        _logger.Log(LogType.Log, "Wound System",
            this, logDescription, "", "AddWoundOfIDInPoint"); // PassLogger

        // A new wound stays in its initial state. Loaded wounds that had been cut out or plastered
        // replay those steps in order, because each Wound transition proceeds only from the state
        // before it.
        if (healingWoundState == HealingWoundState.Wound)
            return;

        LoadShavedPlaceAround(point.myTransform);
        wounding.CutOut();

        if (healingWoundState == HealingWoundState.Plastered)
            wounding.PlasterStuck(LoadPlaster(point.myTransform));
    }

    private void TryToRescaleWoundsDecal(Transform decalsParent, float scale)
    {
        var decalProjector = decalsParent.GetComponentInChildren<DecalProjector>();
        if (decalProjector == null)
            return;

        decalProjector.size *= scale;
    }

    private void LoadShavedPlaceAround(Transform point)
    {
        // The ray starts 0.5 units in front of the point and runs 1 unit back along -forward, so
        // it finds a surface within half a unit on either side, ignoring triggers.
        Physics.Raycast(new Ray(point.position + point.forward * 0.5f,
                             -point.forward),
                             out var hit,
                             1f,
                             _animalsMask,
                             QueryTriggerInteraction.Ignore);

        // Without a hit, the shaved area cannot be placed; an exception is logged, and the wound
        // still goes through its state changes afterwards.
        if (hit.collider == null)
        {
            Debug.LogException(new System
                                        .Exception("nie znaleziono zwierzęcia, które powinno mieć ranę"));

            return;
        }

        var cutoutrUV = hit.textureCoord;

        // The shaved area is cut out twice at the hit UV: first with 0.4 and 0.025, then with 0.3
        // and 0.03.
        _animal.ShaderController.CutOutOnPoint(cutoutrUV, 0.4f, 0.025f, false, false);
        _animal.ShaderController.CutOutOnPoint(cutoutrUV, 0.3f, 0.03f, false, false);
    }

    /// <summary>
    /// Spawns the stuck-plaster item for a restored plastered wound, or returns null when the point
    /// or the plaster prefab is missing.
    /// </summary>
    private GameObject LoadPlaster(Transform point)
    {
        if (point == null)
            return null;

        GameObject plasterPrefab = _items.GetPrefab(ItemID.Medical_StuckPlaster);
        if (plasterPrefab == null)
        {
            Debug.LogError($"Could not find {ItemID.Medical_StuckPlaster}");
            return null;
        }

        // The plaster is turned 180 degrees around Y from the skin point and parented to the
        // point's parent rather than to the point itself.
        var plaster = _container.InstantiatePrefab(plasterPrefab,
                                position: point.position,
                                rotation: point.rotation * Quaternion.Euler(0f, 180, 0f),
                                parentTransform: point.parent);

        plaster.transform.localScale = Vector3.one * _animal.Interaction.ScaleOfInteractables;

        return plaster;
    }

    #endregion

    /// <summary>
    /// Removes and logs a taken-out item when it is in the list. The skin point is returned to the
    /// database even when the item was not in the list.
    /// </summary>
    public void StuckItemTakenOut(StuckItem item)
    {
        if (_stuckItems.Contains(item))
        {
            var logDescription = "Stuck item";
            if (item != null)
                logDescription += $" (\"{item.Item.name}\")";
            logDescription += " TAKEN OUT";
            if (_animal != null)
                logDescription += $" from {_animal.Type} named \"{_animal.Name}\"";
            _logger.Log(LogType.Log, "Wound System",
                this, logDescription, "", "StuckItemTakenOut"); // PassLogger
            _stuckItems.Remove(item);
        }

        _pointDatabase.GiveBackTransform(item.TransformID);
    }
}
