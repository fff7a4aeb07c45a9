/*
 * Lets the player pour shampoo from a bottle onto an animal and tracks how much is left.
 * InitializeAtAwake fills the bottle, and Initialize sets up looping audio, the camera and
 * detached particles. Entering usable mode on an animal runs a short tween. Its callback sets
 * _followFocusedPoint, and only after that does Update both move the bottle along the camera ray
 * and pour, spending amount and painting cream. Exit undoes collider, scale and audio changes. The
 * remaining amount is saved and loaded through SaveLoadInfo.Int_1.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Shampoo : Interactable, ISaveLoad
{
    [SerializeField] private Vector3 _camOffset;
    [SerializeField] private float _strength = 20f;
    [SerializeField] private float _size = 0.7f;
    
    /// <summary>
    /// Capacity counted in frames of pouring. Soaping removes one unit per frame, so 1500 lasts
    /// about 25 seconds at 60 fps unless infinite filling is enabled.
    /// </summary>
    [SerializeField] private int _maxAmount = 1500;
    
    [SerializeField] private ParticleSystem _shampooParticles;
    [SerializeField] private Transform _particleSpawnPoint;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AudioClipDataBase _audioClips;
    
    private AnimalInfo _animal;
    private AudioSource _audioSource;
    /// <summary>
    /// Vertical lift of the bottle in world units, added both to the entry tween target and to the
    /// followed ray point.
    /// </summary>
    private const float _height = 0.4f;
    /// <summary>
    /// Camera distance kept while following; RefreshShampooPosition only lets it grow again over an
    /// animal.
    /// </summary>
    private float _lastDistance;
    private Camera _cam;
    /// <summary>
    /// Set only by the entry tween's callback and cleared on exit, so following and pouring wait
    /// until the bottle has arrived.
    /// </summary>
    private bool _followFocusedPoint;
    private int _amount;
    /// <summary>
    /// One instance reused by every PassSaveInfo call.
    /// </summary>
    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _audioSource = GetComponent<AudioSource>();
        _amount = _maxAmount;
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Shows the remaining fill as a 0..1 fraction, e.g. 750 of 1500 gives 0.5.
        TooltipsHandler.SetProgressBar(_amount / (float)_maxAmount);
        TooltipsHandler.SetAdditionalInfoText("");
        _audioSource.clip = _audioClips.GetClip(SoundID.Tool_Mop);
        _audioSource.loop = true;
        _cam = Camera.main;
        // Unparented so the particles do not follow the bottle's move, rotate and scale tweens;
        // Soaping therefore copies the spawn point position each frame.
        _shampooParticles.transform.parent = null;
        if (_amount <= 0)
        {
            TooltipsHandler.SetWarningOnOver("Empty", Color.yellow);
        }
    }

    private void Update()
    {
        if (!IsHeld()) return;

        RefreshShampooPosition();
        Soaping();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        if (TooltipsHandler)
        {
            TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, TranslationKeys.PourShampooBeforeWashing);
        }
    }

    public override void OnDrop()
    {
        base.OnDrop();
    }

    /// <summary>
    /// Places the bottle on the ray from the camera through the focus point. Over an animal the
    /// distance follows the hit; elsewhere it can only shrink, so looking past the animal doesn't
    /// push the bottle away. Example: animal at 2 sets 2, a wall at 5 keeps 2, an object at 1.5
    /// lowers it to 1.5.
    /// </summary>
    private void RefreshShampooPosition()
    {
        if (!InUsableMode) return;
            
        if (transform.IsTweening()) return;

        if (!_followFocusedPoint) return;
        
        Vector3 camPos = _cam.transform.position;
        Vector3 toHitPoint = _player.GetPlayerFocus().FocusPoint().position - camPos;
        Vector3 dir = toHitPoint.normalized;
        float distance = toHitPoint.magnitude;

        if (_player.FocusedInteractable() != null && _player.FocusedInteractable().InteractableType == InteractableTypes.Animal)
        {
            _lastDistance = distance;
        }
        else
        {
            if (_lastDistance > distance)
            {
                _lastDistance = distance;
            }
        }
        
        Vector3 newPos = camPos + dir * _lastDistance;
        
        transform.position = newPos + Vector3.up * _height;
    }

    private void Soaping()
    {
        if (!InUsableMode) return;
        
        if (transform.IsTweening()) return;
        
        if (!_followFocusedPoint) return;

        _shampooParticles.transform.position = _particleSpawnPoint.transform.position;
        
        // Pouring halts at 1 or below, and this method does not decrement further.
        if (_amount <= 1)
        {
            _shampooParticles.Stop();
            _audioSource.Stop();
            return;
        }
        
        if (!_gameplaySettings.InfinityFillingAndSprinkling)
            _amount--;
        
        // Adds shampoo to the animal at 40 per second of frame time, then paints cream at the
        // focused texture point.
        _animal.WashAnimal.ShampooAnimal(Time.deltaTime * 40);
        
        DelayiedSoaping();
    }

    private void DelayiedSoaping()
    {
        if (!_animal) return;
        
        _animal.ShaderController.CreamOnPointTexture((Vector2)_player.FocusedTexturePoint(), _strength * Time.deltaTime, _size);
    }

    public override void EnterUsableMode(Interactable other)
    {
        // A request while the bottle is still tweening is dropped.
        if (transform.IsTweening()) return;
        
        base.EnterUsableMode(other);
    }

    /// <summary>
    /// Runs a 0.3 s tween onto the focused point that flips the bottle 180° about Z and matches the
    /// animal's interactable scale. Mouse movement stays locked until the callback starts particles
    /// and enables following. The focused interactable is cast to AnimalInteraction without a
    /// check.
    /// </summary>
    protected override void OnEnterUsableMode()
    {
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.StartWashingAnimal });
        _audioSource.Play();
        Transform animalT = _player.HitPoint().transform;
        Vector3 posToMove = _player.FocusedPoint() + Vector3.up * _height;
        Vector3 rotation = new Vector3(0, 0, 180);
        
        _animal = (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo;
        // Turned off for the whole session; OnExitUsableMode passes true to restore it.
        _animal.Interaction.ChangeToMeshCollider(false);

        UpdatePosAndRot = false;
        _player.GetPlayerFocus().LockMovingMouseInUsableMode();

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(posToMove, 0.3f));
        seq.Join(transform.DORotate(rotation, 0.3f));
        seq.Join(transform.DOScale(_animal.Interaction.ScaleOfInteractables, 0.3f));
        seq.AppendCallback(() =>
        {
            _shampooParticles.transform.position = _particleSpawnPoint.transform.position;
            _shampooParticles.transform.rotation = Quaternion.Euler(Vector3.up);
            _shampooParticles.Play();
            _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();
            _followFocusedPoint = true;
        });

        base.OnEnterUsableMode();
        
        TooltipsHandler.ShowAdditionalInfo();
    }

    /// <summary>
    /// Maps the fill fraction onto 0..100; e.g. 300 of 1500 gives 20.
    /// </summary>
    private void UpdateStatus()
    {
        float percent = (_amount / (float)_maxAmount);

        SetStatus(Mathf.Lerp(0,100,percent));
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // Restores the count written by PassSaveInfo; it is not clamped to _maxAmount.
        _amount = saveLoadInfo.Int_1;
        
        UpdateStatus();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        _saveLoadInfo.Int_1 = _amount;
        return _saveLoadInfo;
    }

    protected override void OnExitUsableMode()
    {
        // While the bottle tweens, everything below, including the base exit, is skipped.
        if (transform.IsTweening()) return;
        
        base.OnExitUsableMode();
        TooltipsHandler.SetAdditionalInfoText("");
        TooltipsHandler.HideAdditionalInfo();
        _animal.Interaction.ChangeToMeshCollider(true);
        _followFocusedPoint = false;
        UpdatePosAndRot = true;
        
        // Scale returns to 1 over 0.3 s. Particles, focus detection and the animal's progress bar
        // reset only when that finishes, while rotation and audio reset at once.
        Sequence seq = DOTween.Sequence();
        seq.Join(transform.DOScale(1, 0.3f));
        seq.AppendCallback(() =>
        {
            _shampooParticles.Stop();
            _player.GetPlayerFocus().ResetDetectionSettings();
            _animal.Interaction.TooltipsHandler.SetProgressBar();
        });

        transform.rotation = Quaternion.Euler(0f,0f,0f);
        
        _audioSource.Stop();

        TooltipsHandler.SetProgressBar(_amount / (float)_maxAmount);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // An empty bottle returns before touching any tooltip or forbid flag.
        if (_amount <= 0) return;

        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            ItemTooltipHandler tooltipsHandler = interactable.TooltipsHandler;
            tooltipsHandler.UseMyTarget();
            
            InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;
            
            AnimalInteraction animal = interactable as AnimalInteraction;
            // Shampoo needs the animal on a shower module; otherwise the action is forbidden and
            // the tooltip names the washing paddling pool item.
            if (!animal.IsOnModule(ModuleFunctionType.Shower))
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;
                tooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red,  new TranslationParameter(TranslationKeys.ItemKey,
                    TranslationKeys.GetItemNameKeyFromID(ItemID.Furniture_WashingPadlingPool)));
                tooltipsHandler.ShowCursor(CursorType.NoInteraction);
                interactable.OnEnterNoInteraction();
                return;
            }
            
            // The action stays allowed in both branches. Only the hint differs: it points to the
            // sponge once the animal is already shampooed.
            if (animal.AnimalInfo.WashAnimal.Shampooned)
            {
                tooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.ScrubBySponge, Color.yellow);
            }
            else
            {
                tooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PourShampooBeforeWashing, Color.yellow);
            }
            
            tooltipsHandler.ShowCursor(CursorType.UseShampoo);
            tooltipsHandler.ShowInfo(TooltipType.Left, TranslationKeys.Hold);
            
            interactable.OnEnterCrossInteraction();
        }
        else
        {
            base.ShowInteractInfoWithOtherObject(interactable);
        }
    }
}
