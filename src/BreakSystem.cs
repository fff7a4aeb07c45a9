using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Creates, finds, saves and restores an animal's broken bones on its break-point bones. A break
/// is saved as the index of its bone among the break points.
/// </summary>
[RequireComponent(typeof(AnimalInfo))]
public class BreakSystem : MonoBehaviour
{
    [SerializeField]
    private GameObject _bandageProjectionPref;

    /// <summary>
    /// World size of the projection, before the animal's interactable scale.
    /// </summary>
    [SerializeField]
    private float _projectionSize = 0.2f;

    private List<Break> _breaks = new List<Break>();

    public float BreakChance { get; set; }

    [Inject]
    private readonly DiContainer _container;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly AnimalInfo _animal;

    [Inject]
    private readonly Logger _logger;

    private void OnEnable()
    {
        _signalBus.Subscribe<BreakRandomBoneEvent>(TryToBreakBone);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BreakRandomBoneEvent>(TryToBreakBone);
    }

    public void Initialize(bool hasBrokenLimb)
    {
        if (hasBrokenLimb)
            TryToBreakBone();
    }

    /// <summary>
    /// Returns the closest break in the given state by squared distance, or null when none match.
    /// </summary>
    public Break NearestBreak(Vector3 point, HealingBreakState state)
    {
        float shortestDist = Mathf.Infinity;
        Break nearest = null;
        for (int i = 0; i < _breaks.Count; i++)
        {
            if (_breaks[i].CurrentState != state)
                continue;

            Vector3? position = _breaks[i].Position();
            if (position.HasValue == false)
                continue;

            float dist = Vector3.SqrMagnitude(point - position.Value);
            if (dist > shortestDist)
                continue;

            shortestDist = dist;
            nearest = _breaks[i];
        }

        return nearest;
    }

    public bool HasBrokenBone()
    {
        return _breaks.Exists(x => x.CurrentState == HealingBreakState.Broken);
    }

    public int[] GetBreaksIDs()
    {
        return _breaks.ConvertAll(x => x.BoneID).ToArray();
    }

    public int[] GetBandagedIDs()
    {
        return _breaks.FindAll(x => x.CurrentState == HealingBreakState.Bandaged).ConvertAll(x => x.BoneID).ToArray();
    }

    /// <summary>
    /// Saves from before breaks existed hold no arrays; they load as no breaks.
    /// </summary>
    public void Load(int[] breaksIDs, int[] bandagedIDs)
    {
        if (breaksIDs == null)
            return;

        for (int i = 0; i < breaksIDs.Length; i++)
        {
            Break loaded = BreakBoneOfID(breaksIDs[i]);
            if (loaded == null)
                continue;

            if (bandagedIDs != null && System.Array.IndexOf(bandagedIDs, breaksIDs[i]) >= 0)
                loaded.BandageBone();
        }
    }

    private List<Transform> BreakPoints()
    {
        if (_animal.Bones == null)
            return new List<Transform>();

        return _animal.Bones.GetCharacteristicBonesTransform(CharacteristicBoneName.BreakPoint);
    }

    /// <summary>
    /// Breaks a random bone that is not broken yet; does nothing when every break point is taken.
    /// </summary>
    private void TryToBreakBone()
    {
        var freeIDs = new List<int>();
        int pointsCount = BreakPoints().Count;
        for (int i = 0; i < pointsCount; i++)
        {
            if (_breaks.Exists(x => x.BoneID == i) == false)
                freeIDs.Add(i);
        }

        if (freeIDs.Count == 0)
            return;

        BreakBoneOfID(freeIDs[Random.Range(0, freeIDs.Count)]);
    }

    private Break BreakBoneOfID(int id)
    {
        List<Transform> points = BreakPoints();
        if (id < 0 || id >= points.Count)
        {
            Debug.LogError($"There is no break point of ID {id} on {_animal.name}");
            return null;
        }

        Transform bone = points[id];
        GameObject projection = null;
        if (_bandageProjectionPref != null)
            projection = _container.InstantiatePrefab(_bandageProjectionPref, bone.position, bone.rotation, bone);

        var newBreak = new Break(bone, id, projection, _projectionSize * _animal.Interaction.ScaleOfInteractables);
        _breaks.Add(newBreak);

        _logger.Log(LogType.Log, "Break System", this,
            $"New break CREATED on bone \"{bone.name}\" of {_animal.Type} named \"{_animal.Name}\"", "", "BreakBoneOfID");

        return newBreak;
    }
}
