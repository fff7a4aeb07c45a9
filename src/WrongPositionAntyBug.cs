/*
 * Keeps the object it sits on inside the current shelter's area. Each frame it lowers the height
 * to at most _maxY. Every 3 seconds, starting 3 seconds after Start, it moves the object to the
 * shelter gate's player point if it is at or beyond any X or Z limit, or at or below _minY. Limits
 * and spawn point are refreshed from the expand system at initialization, on shelter change and on
 * leaving build mode.
 */
using UnityEngine;
using Zenject;

public class WrongPositionAntyBug : MonoBehaviour, IInitializable
{
    #region Serialize Fields

    /// <summary>
    /// Margin added outside the shelter bounds on X and Z.
    /// </summary>
    [SerializeField] private int borderMod = 1;
    [SerializeField] private Vector3 _spawnPos = Vector3.zero;

    /// <summary>
    /// The Y limits come only from the inspector; bound updates change X and Z alone.
    /// </summary>
    [SerializeField] private float _minY = -10;
    [SerializeField] private float _maxY = 2;
    [SerializeField] private float _maxX = 49;
    [SerializeField] private float _minX = -10;
    [SerializeField] private float _minZ = -60;
    [SerializeField] private float _maxZ = 34;
    
    #endregion

    #region Members

    [Inject] private SignalBus _signalBus;
    [Inject] private ExpandSystemController _expandSystem;
    [Inject] private PlayerInfo _playerInfo;

    #endregion

    #region Unity Methods

    private void Start()
    {
        InvokeRepeating(nameof(CheckIsPlayerIsOnWrongPosition), 3f, 3f);
    }

    /// <summary>
    /// Called by Zenject through IInitializable, using the shelter that the player's location
    /// checker reports.
    /// </summary>
    public void Initialize()
    {
        SetNewShelter(_playerInfo.LocationChecker.ShelterName);
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<PlayerMoveToOtherShelterEvent>(PlayerMoved);
        _signalBus.Subscribe<BuildModeChangedEvent>(ExitedBuildMode);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlayerMoveToOtherShelterEvent>(PlayerMoved);
        _signalBus.Unsubscribe<BuildModeChangedEvent>(ExitedBuildMode);
    }

    private void Update()
    {
        CheckMaxHeight();
    }

    #endregion

    #region Custom Methods

    private void PlayerMoved(PlayerMoveToOtherShelterEvent shelterEvent)
    {
        SetNewShelter(shelterEvent.ShelterName);
    }

    private void ExitedBuildMode(BuildModeChangedEvent buildModeEvent)
    {
        // Only leaving build mode refreshes the bounds, since buying in it can enlarge the shelter
        // area.
        if (buildModeEvent.Mode != BuildModeState.Off)
            return;
        SetNewShelter(_playerInfo.LocationChecker.ShelterName);
    }

    public void SetNewShelter(ShelterName shelterName)
    {
        Bounds bounds = _expandSystem.GetShelterCurrentBounds(shelterName);
        NewExpandArea expandArea = _expandSystem.GetExpandAreaFromName(shelterName);

        // Without an expand area or its gate nothing changes, so the previous limits and spawn
        // point stay in use.
        if (expandArea == null)
            return;
        
        Gate gate = expandArea.Gate;

        if (gate == null)
            return;

        _spawnPos = gate.PlayersPoint.position;
        UpdateBounds(bounds);
    }

    private void UpdateBounds(Bounds bounds)
    {
        // Example: MinX 0, MaxX 40 and a margin of 1 give X limits of -1 and 41.
        _minX = bounds.MinX - borderMod;
        _maxX = bounds.MaxX + borderMod;
        
        _minZ = bounds.MinZ - borderMod;
        _maxZ = bounds.MaxZ + borderMod;
    }

    private void CheckMaxHeight()
    {
        if (transform.position.y > _maxY)
        {
            Vector3 newPos = transform.position;
            newPos.y = _maxY;
            transform.position = newPos;
        }
    }

    private void CheckIsPlayerIsOnWrongPosition()
    {
        // The checks use <= and >=, so standing exactly on a limit also teleports; after a
        // teleport, the later checks see the spawn position.
        if (transform.position.y <= _minY)
            TeleportPlayer();

        if (transform.position.x >= _maxX)
            TeleportPlayer();

        if (transform.position.x <= _minX)
            TeleportPlayer();

        if (transform.position.z <= _minZ)
            TeleportPlayer();

        if (transform.position.z >= _maxZ)
            TeleportPlayer();
    }

    private void TeleportPlayer()
    {
        transform.position = _spawnPos;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.6f);
        // Draws the allowed box, centered between each min and max and sized by their differences.
        Gizmos.DrawCube(new Vector3((_minX + _maxX) / 2 , (_minY + _maxY) / 2, (_minZ + _maxZ) / 2),
            new Vector3(Mathf.Abs(_minX - _maxX), Mathf.Abs(_minY - _maxY), Mathf.Abs(_minZ - _maxZ)));
    }

    #endregion

}
