/*
 * Drives an Obi rope hose attached to a washing place. The rope's solver updater runs only while
 * it is enabled. Most events enable it for a limited time and schedule DisableUpdater, but
 * entering the washing building keeps it on. While the nozzle is held, the rope length follows the
 * player's distance and particles near a placed animal are pushed away. When the furniture is
 * placed or the player leaves, the nozzle returns to its starting pose and the rope particles are
 * reset.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using Obi;

public class Hose : MonoBehaviour
{
    [SerializeField] private float _sphereRadius = 2f;
    [SerializeField] private float _force = 2f;
    [SerializeField] private float _minLength = 2f;
    [SerializeField] private float _maxLength = 5f;
    [SerializeField] private float _lengthToDist = 1f;

    [SerializeField] private WashingPlace _myWashingPlace;
    [SerializeField] private GardenHose _myGardenHose;
    [SerializeField] private ObiRope _rope;
    [SerializeField] private ObiFixedUpdater _updater;
    [SerializeField] private bool _changeActiveOnChangeLocation;
    [SerializeField] private bool _changeActiveOnDetectstaticPosition;

    [SerializeField] private bool _activeOnStart;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerInfo _player;

    private Vector3 _startLocalGardenHosePos = Vector3.zero;
    private Quaternion _startLocalGardenHoseRotation;
    private ObiRopeCursor _cursor;
    /// <summary>
    /// Lets only the first finished drag after spawning trigger a simulation window.
    /// </summary>
    private bool _justSpawned = true;
    private Vector3 _lastPosition;


    private void OnEnable()
    {
        _signalBus.Subscribe<BuildModeChangedEvent>(OnChangeBuildMode);
        _signalBus.Subscribe<PlayerChangedLocationEvent>(OnPlayerChangeLocation);
        _signalBus.Subscribe<PlaceableDragEvent>(OnPutBuilding);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(OnChangeBuildMode);
        _signalBus.Unsubscribe<PlayerChangedLocationEvent>(OnPlayerChangeLocation);
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnPutBuilding);
    }

    private void Awake()
    {
        if(_changeActiveOnDetectstaticPosition)
        {
            // Checks once a second whether the resting nozzle has settled, so simulation can stop.
            InvokeRepeating(nameof(CheckHosePosition), 1f, 1f);
        }

        _myGardenHose.SetupHose(this);
    }

    private void Start()
    {
        _startLocalGardenHosePos = _myGardenHose.transform.localPosition;
        _startLocalGardenHoseRotation = _myGardenHose.transform.localRotation;
        // Replaces any serialized updater with the one on the rope's solver.
        _updater = _rope.solver.GetComponent<ObiFixedUpdater>();
        _cursor = _rope.GetComponent<ObiRopeCursor>();
        _justSpawned = true;

        // Runs the first reset with a longer simulation window when _activeOnStart is set.
        StartCoroutine(ResetHose(_activeOnStart? 1f : 0.1f));
    }

    /// <summary>
    /// Each call restarts the timer, because EnableUpdater cancels the pending DisableUpdater
    /// first. Skipped in the washing building, where the location handler leaves the updater on.
    /// </summary>
    private void EnableTimelyUpdater(float time = 2f)
    {
        if (_player.LocationChecker.CurrentLocation == LocationType.WashingBuilding)
        {
            return;
        }
        EnableUpdater();
        Invoke(nameof(DisableUpdater), time);
    }

    private void OnChangeBuildMode(BuildModeChangedEvent myEvent)
    {
        if(myEvent.Mode != BuildModeState.Off)
        {
            return;
        }
        EnableTimelyUpdater(1f);
    }

    private void OnPutBuilding(PlaceableDragEvent myEvent)
    {
        if (myEvent.IsBeingDragged)
        {
            return;
        }

        if(!_justSpawned)
        {
            return;
        }
        _justSpawned = false;
        EnableTimelyUpdater();
    }

    private void FixedUpdate()
    {
        if (!_myGardenHose.IsHeld())
        {
            return;
        }
        ChangeLength();

        var animalPlaced = _myWashingPlace.PlacedAnimal();
        if (animalPlaced == null)
        {
            return;
        }
        
        CheckObiParticles(animalPlaced);
    }

    public void OnPickupFurniture()
    {
        DisableUpdater();
    }

    public void OnPutFurniture()
    {
        if (_updater == null)
        {
            return;
        }

        if (_cursor == null)
        {
            return;
        }

        StartCoroutine(ResetHose());
    }

    /// <summary>
    /// Restores the nozzle's starting local pose, waits a physics step, opens a timed simulation
    /// window, waits another step and then resets the rope particles.
    /// </summary>
    private IEnumerator ResetHose(float time = 2f)
    {
        if (_myGardenHose == null)
        {
            yield break;
        }

        _myGardenHose.transform.localPosition = _startLocalGardenHosePos;
        _myGardenHose.transform.localRotation = _startLocalGardenHoseRotation;

        yield return new WaitForFixedUpdate();

        EnableTimelyUpdater(time);
        yield return new WaitForFixedUpdate();
        if (_rope != null)
        {
            _rope.ResetParticles();
        }

    }

    private void ChangeLength()
    {
        // Length is distance times _lengthToDist, clamped. With the defaults, a 3.5 m distance
        // gives 3.5 and an 8 m distance gives 5.
        var newLength = Mathf.Clamp(Vector3.Distance(_player.transform.position, transform.position) * _lengthToDist,
            _minLength, _maxLength);
        _cursor.ChangeLength(newLength);
    }

    /// <summary>
    /// Pushes each rope particle within _sphereRadius of the animal horizontally away from it. The
    /// offset is not normalised, so the added speed is force divided by distance, times the step:
    /// force 2, a 0.5 m distance and a 0.02 s step add 0.08. The offset is converted into solver
    /// space before it touches the velocity array.
    /// </summary>
    private void CheckObiParticles(Transform avoidedPoint)
    {
        for (int i = 0; i < _rope.solverIndices.Length; i++)
        {
            var p = _rope.solverIndices[i];
            var offset = _rope.GetParticlePosition(p) - avoidedPoint.position;
            offset = new Vector3(offset.x, 0, offset.z);
            var m = offset.magnitude;
            if (m > _sphereRadius)
            {
                continue;
            }

            offset = _rope.solver.transform.InverseTransformDirection(offset);
            _rope.solver.velocities[p] += Time.fixedDeltaTime * _force * (Vector4)offset / (m * m);
        }
    }

    public void EnableUpdater()
    {
        if (_updater == null)
        {
            return;
        }
        CancelInvoke(nameof(DisableUpdater));
        _updater.enabled = true;
    }

    public void DisableUpdater()
    {
        if (_updater == null)
        {
            return;
        }
        _updater.enabled = false;
    }

    /// <summary>
    /// Moving to any location except the washing building forces the nozzle out of the player's
    /// hand and resets the hose.
    /// </summary>
    private void OnPlayerChangeLocation(PlayerChangedLocationEvent myEvent)
    {
        if(!_changeActiveOnChangeLocation)
        {
            return;
        }
        if(myEvent.NewLocation == LocationType.WashingBuilding)
        {
            EnableUpdater();
            return;
        }
        if (_myGardenHose == null)
        {
            DisableUpdater();
            return;
        }

        _myGardenHose.ForceToDrop();

        RefreshPositionOfHose();
    }

    private void RefreshPositionOfHose()
    {
        EnableUpdater();
        StartCoroutine(ResetHose());
    }

    /// <summary>
    /// The updater is turned off only when the free nozzle has moved no more than 0.01 since the
    /// last check. A moving nozzle therefore needs at least one more still second before simulation
    /// stops.
    /// </summary>
    private void CheckHosePosition()
    {
        if(!_updater.enabled)
        {
            return;
        }

        if(_myGardenHose.IsHeld())
        {
            return;
        }

        if(Vector3.Distance(_lastPosition, _myGardenHose.transform.position) > 0.01f)
        {
            _lastPosition = _myGardenHose.transform.position;
            return;
        }

        DisableUpdater();
    }
}
