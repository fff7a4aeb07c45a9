using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

/// <summary>
/// A building door that swings open on use. Each change is reported with DoorStateEvent, and the
/// door's first state when it starts, so DoorBuildingManager knows it (on the bus of the building
/// the door belongs to; a door outside any building reports to no one). Animals pass between the
/// two door points; a ridden horse opens it when it comes close.
/// </summary>
public class Door : Interactable, HorseObstacle
{
    [SerializeField] private Transform _frontPoint;
    [SerializeField] private Transform _backPoint;
    [SerializeField] private float _openAngle = 90f;
    [SerializeField] private float _openTime = 0.8f;
    [SerializeField] private bool _startOpened;
    /// <summary>
    /// Agents wider than this do not fit through the doorway.
    /// </summary>
    [SerializeField] private float _maxAgentRadius = 1f;
    [SerializeField] private AudioSource _audio;
    [SerializeField] private SoundID _soundIDOpen = SoundID.Door_open;
    [SerializeField] private SoundID _soundIDClose = SoundID.Door_close;

    [Inject] private readonly AudioClipDataBase _audioClipDataBase;

    private Quaternion _closedRotation;
    private bool _opened;

    public bool Opened => _opened;

    public event SimpleEvent OnOpen;
    public event SimpleEvent OnClose;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _closedRotation = transform.localRotation;
    }

    protected override void Initialize()
    {
        base.Initialize();

        _opened = _startOpened;
        transform.localRotation = _opened ? OpenedRotation() : _closedRotation;
        _signalBus.TryFire(new DoorStateEvent { Object = this, Opened = _opened });
    }

    public override void Use()
    {
        Toggle(!_opened);
    }

    public void Toggle(bool open)
    {
        if (open)
            Open();
        else
            Close();
    }

    public void Open()
    {
        if (_opened)
            return;

        _opened = true;
        transform.DOKill();
        transform.DOLocalRotateQuaternion(OpenedRotation(), _openTime);
        PlaySound(_soundIDOpen);

        _signalBus.TryFire(new DoorStateEvent { Object = this, Opened = true });
        OnOpen?.Invoke();
    }

    public void Close()
    {
        if (!_opened)
            return;

        _opened = false;
        transform.DOKill();
        transform.DOLocalRotateQuaternion(_closedRotation, _openTime);
        PlaySound(_soundIDClose);

        _signalBus.TryFire(new DoorStateEvent { Object = this, Opened = false });
        OnClose?.Invoke();
    }

    /// <summary>
    /// A horse being ridden into the door opens it.
    /// </summary>
    public void OnDetect(Saddle saddle)
    {
        Open();
    }

    public bool AllowToGoThroughDoor(NavMeshAgent agent)
    {
        if (agent == null)
            return false;

        return agent.radius <= _maxAgentRadius;
    }

    /// <summary>
    /// The door point on the same side as pos.
    /// </summary>
    public Vector3 GetCloserDoorPoint(Vector3 pos, NavMeshAgent agent)
    {
        Transform closer = IsFrontCloser(pos) ? _frontPoint : _backPoint;
        return PointOnNavMesh(closer, agent);
    }

    /// <summary>
    /// The door point on the other side from pos.
    /// </summary>
    public Vector3 GetFurtherDoorPoint(Vector3 pos, NavMeshAgent agent)
    {
        Transform further = IsFrontCloser(pos) ? _backPoint : _frontPoint;
        return PointOnNavMesh(further, agent);
    }

    public override void ShowInfo()
    {
        if (_player.FocusedInteractable() != this)
            return;

        if (TooltipsHandler)
        {
            TooltipsHandler.SetLeftTooltip(_opened ? TranslationKeys.Close : TranslationKeys.Open);
            TooltipsHandler.SetCursor(_opened ? CursorType.CloseDoor : CursorType.OpenDoor);
            TooltipsHandler.ShowInfo();
        }

        base.ShowInfo();
    }

    private Quaternion OpenedRotation()
    {
        return _closedRotation * Quaternion.Euler(0f, _openAngle, 0f);
    }

    private bool IsFrontCloser(Vector3 pos)
    {
        if (_frontPoint == null || _backPoint == null)
            return _backPoint == null;

        return Vector3.SqrMagnitude(pos - _frontPoint.position) <= Vector3.SqrMagnitude(pos - _backPoint.position);
    }

    /// <summary>
    /// Snaps the point to the agent's walkable area when it is within a unit of it.
    /// </summary>
    private Vector3 PointOnNavMesh(Transform point, NavMeshAgent agent)
    {
        Vector3 position = point != null ? point.position : transform.position;
        int areaMask = agent != null ? agent.areaMask : NavMesh.AllAreas;

        if (NavMesh.SamplePosition(position, out NavMeshHit hit, 1f, areaMask))
            return hit.position;

        return position;
    }

    private void PlaySound(SoundID soundID)
    {
        if (_audio == null)
            return;

        _audio.clip = _audioClipDataBase.GetClip(soundID);
        _audio.Play();
    }
}
