/*
 * Lets the player pour grit from a held bag into a focused litter box. Each held frame,
 * ListeningInput decides whether the player is pouring. CheckIfLookingAtTarget then eases the bag
 * over the box, and HandleFilling tilts it and pours. Two timers drive this:
 * _gettingAboveDelayTimer runs from 0 to 0.4 s and blends the position, and _fillingDelayTimer
 * runs from 0 to 0.3 s and blends the tilt. Grit leaves the bag only at full tilt and reaches the
 * box only when the bag is fully above it. The remaining grit is saved as a single float.
 */
using UnityEngine;
using Zenject;

public class GritBag : Interactable, ISaveLoad
{
    #region Fields
    /// <summary>
    /// Height in units above the litter box, plus the two ramp durations in seconds for tilting and
    /// for moving above the box.
    /// </summary>
    const float _height = .8f;
    const float _fillingDelayTime = .3f;
    const float _gettingAboveDelayTime = .4f;

    [SerializeField] private float _maxGritAmount = 500;
    [SerializeField] private float _fillingSpeed = 2f;
    [SerializeField] private ParticleSystem _particles;
    [SerializeField] private AnimationCurve _smoothOverTime;
    [Inject] private readonly AudioClipDataBase _audioClips;
    [Inject] private readonly InputData _inputData;

    /// <summary>
    /// A single instance that is reused on each save.
    /// </summary>
    SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();

    private LitterBox _focusedLitterBox;
    private AudioSource _audioSource;

    private float _gritAmount;
    private bool _using;
    private float _fillingDelayTimer;
    private float _gettingAboveDelayTimer;

    private Vector3 _lastFollowPoint;
    #endregion
    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        // A new bag starts full. LoadInfo later replaces this with the saved amount.
        _gritAmount = _maxGritAmount;
    }

    protected override void Initialize()
    {
        base.Initialize();
        
        _audioSource = GetComponentInChildren<AudioSource>();
        
        DisableRotationUpdate = true;
        _audioSource.clip = _audioClips.GetClip(SoundID.Sprinkling_Food);
    }

    private void Update()
    {
        if (!IsHeld())
            return;
        
        ListeningInput();
        CheckIfLookingAtTarget();
        HandleFilling();
    }

    private void ListeningInput()
    {
        // Pouring needs the interact input held and no projecting. The focus must also be either
        // nothing or a clickable litter box.
        _using = !FocusedOtherThanLitterBox() && _inputData.InteractionIsHeld && !_player.Projecting;
        
        bool FocusedOtherThanLitterBox()
        {
            var focusObj = _player.FocusedInteractable();
            return focusObj != null && (focusObj.InteractableType != InteractableTypes.LitterBox || !focusObj.Clickable);
        }
    }
    
    private void CheckIfLookingAtTarget()
    {
        // Runs before _focusedLitterBox is refreshed below, so the timer reads the box found on
        // the previous frame.
        HandleDelayTimer();

        _focusedLitterBox = FocusedLitterBox();
        
        if (_focusedLitterBox != null)
        {
            FollowPoint();
        }
        else
        {
            // Control goes back to the normal hold only once the timer has wound down to 0. Until
            // then the bag eases back from the last point above the box.
            if (InHand())
                UpdatePosAndRot = true;
            else
                FollowPoint();
        }
        
        void FollowPoint()
        {
            UpdatePosAndRot = false;
            
            _lastFollowPoint = DesiredPos();
            
            // The curve maps the timer fraction to a blend. At 0.2 of 0.4 s it is evaluated at 0.5
            // between the hold position and the point above the box.
            transform.position = Vector3.Slerp(_player.GetHoldPosition(),
                                             _lastFollowPoint,
                                             _smoothOverTime.Evaluate(_gettingAboveDelayTimer / _gettingAboveDelayTime));
        }

        LitterBox FocusedLitterBox()
        {
            var focusedObj = _player.FocusedInteractable();

            if (focusedObj == null) return null;

            if (focusedObj.InteractableType != InteractableTypes.LitterBox) return null;
            return focusedObj as LitterBox;
        }

        void HandleDelayTimer()
        {
            if(_focusedLitterBox == null || !_using || _gritAmount <= 0)
            {
                if (_gettingAboveDelayTimer > 0)
                    _gettingAboveDelayTimer -= Time.deltaTime;
                else
                    _gettingAboveDelayTimer = 0;
            }
            else
            {
                if (_gettingAboveDelayTimer < _gettingAboveDelayTime)
                    _gettingAboveDelayTimer += Time.deltaTime;
                else
                    _gettingAboveDelayTimer = _gettingAboveDelayTime;
            }
        }
        
        Vector3 DesiredPos()
        {
            if(_focusedLitterBox == null)
                return _lastFollowPoint;
            
            // The horizontal offset from the particle emitter to the bag is added so the emitter,
            // not the bag's pivot, sits over the box. For example, an emitter 0.1 behind the pivot
            // puts the pivot 0.1 ahead of the box centre, 0.8 up.
            var modifierPos = transform.position - _particles.transform.position;
            var desiredPos = _focusedLitterBox.transform.position + new Vector3(modifierPos.x, 0, modifierPos.z);
            desiredPos.y += _height;

            return desiredPos;
        }
    }

    private bool IsAbove() => _gettingAboveDelayTimer >= _gettingAboveDelayTime;
    private bool InHand() => _gettingAboveDelayTimer <= 0f;

    private bool IsLeaned() => _fillingDelayTimer >= _fillingDelayTime;
    private bool IsVertical() => _fillingDelayTimer <= 0;

    private void HandleFilling()
    {
        HandleDelayTimer();
        UpdateRotation();
        // While the bag is part-way between upright and tilted, nothing pours.
        if (InTransition())
            return;
        if (IsLeaned())
            Sprinkling();
        
        bool InTransition() => !IsLeaned() && !IsVertical();
        
        void Sprinkling()
        {
            // Grit is spent whenever the bag is fully tilted, even with no box below. At 2 per
            // second, a full bag of 500 empties after 250 s of pouring.
            var sprinkleValue = Time.deltaTime * _fillingSpeed;
            _gritAmount -= sprinkleValue;
            
            if (_focusedLitterBox == null) return;
            if (!IsAbove()) return;
            // The box gains grit only when the bag is fully above it and still has grit left.
            if (_gritAmount <= 0) return;
            
            _focusedLitterBox.ChangeGritAmount(sprinkleValue);
            _focusedLitterBox.HideAndAutoUnhide();   
            _focusedLitterBox.TooltipsHandler.UseMyTarget();
            _focusedLitterBox.TooltipsHandler.SetProgressBar(_focusedLitterBox.GetGritPercent());
        }

        void UpdateRotation()
        {
            // Blends from the normal hold rotation to one tilted 45 degrees about both the x and z
            // axes, weighted by the curve at the tilt timer fraction.
            transform.rotation = Quaternion.Slerp(_player.GetFinalRotation(this),
                                                  _player.GetFinalRotation(this) * Quaternion.Euler(45, 0, 45),
                                                  _smoothOverTime.Evaluate(_fillingDelayTimer / _fillingDelayTime));
        }

        void HandleDelayTimer()
        {
            if (!_using || _gritAmount <= 0)
            {
                ToggleVisualEffects(false);
                
                if (_fillingDelayTimer > 0)
                    _fillingDelayTimer -= Time.deltaTime;
                else
                    _fillingDelayTimer = 0;
            }
            else
            {
                // Effects start only once the tilt timer is full, so particles and sound begin at
                // the same moment pouring does.
                if (_fillingDelayTimer < _fillingDelayTime)
                    _fillingDelayTimer += Time.deltaTime;
                else
                {
                    ToggleVisualEffects(true);
                    _fillingDelayTimer = _fillingDelayTime;
                }
            }
        }

        void ToggleVisualEffects(bool enable)
        {
            // Each effect is started or stopped only on a state change, not every frame.
            if (enable && _particles.isStopped)
            {
                _particles.Play();
                _audioSource.Play();
            }
            else if(!enable && !_particles.isStopped)
            {
                _particles.Stop();
                _audioSource.Stop();
            }
        }
    }
    
    public override void ShowInfo()
    {
        TooltipsHandler.SetProgressBar(_gritAmount / _maxGritAmount);
        
        base.ShowInfo();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableTypes.LitterBox)
        {
            var litterBox = interactable as LitterBox;

            if (litterBox == null)
                return;

            var interaction = InteractionOfType(interactable.InteractableType);
            
            if (interaction == null)
                return;
            
            // An empty bag forbids the action and shows red. Base is still called once on this
            // path before returning.
            if (_gritAmount <= 0)
            {
                interaction.SetInfo("", TranslationKeys.Empty, Color.red);
                interaction.ActionForbidden = true;
                
                base.ShowInteractInfoWithOtherObject(interactable);
                
                return;
            }
            
            interaction.ActionForbidden = false;
            
            litterBox.TooltipsHandler.SetProgressBar(litterBox.GetGritPercent());
            
            // A full box still allows holding to pour, with a "Filled" note.
            if (litterBox.IsFull())
                interaction.SetInfo(TranslationKeys.Hold, TranslationKeys.Filled, Color.green);
            else
                interaction.SetInfo(TranslationKeys.Hold);    
        }
        
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // Only the first element of the saved float array is read. It is the grit amount written
        // by PassSaveInfo.
        _gritAmount = saveLoadInfo.FloatArray_1[0];
    }

    public SaveLoadInfo PassSaveInfo()
    {
        // A fresh one-element array is made on each save, holding the current grit.
        _saveLoadInfo.FloatArray_1 = new float[1];
        _saveLoadInfo.FloatArray_1[0] = _gritAmount;
        
        return _saveLoadInfo;
    }
}
