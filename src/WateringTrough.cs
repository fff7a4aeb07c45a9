/*
 * Water trough furniture that holds a water level, shows it by moving a water mesh, and hands out
 * drinking slots to animals. Animals draw water through WateringTroughSlot, which calls
 * DecreaseWaterAmount. The player refills the trough through Use, which runs a coroutine that tops
 * it up in steps. Every change to the level refreshes the visual and hides all slots while the
 * trough is empty. The level is saved and restored through the ISaveLoad methods.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class WateringTrough : Interactable, ISaveLoad, IUsableByAnimal
{
    [SerializeField]
    private Transform _tapObjectTransform;
    [SerializeField]
    private ParticleSystem _waterParticle;
    [SerializeField]
    private Transform _waterObject;
    [SerializeField]
    private float _maxWaterYpos;
    [SerializeField]
    private float _minWaterYpos;
    [SerializeField]
    private List<WateringTroughSlot> _wateringTroughSlots = new List<WateringTroughSlot>();
    [SerializeField]
    private int _maxWaterAmount = 1000;
    [SerializeField]
    private int _amountOfFill = 100;
    [SerializeField]
    private SoundID _waterPouringSoundID;
    /// <summary>
    /// The current level is kept between 0 and _maxWaterAmount by every change. It starts at 500,
    /// half of the default 1000, until loaded.
    /// </summary>
    private int _waterAmount = 500;
    private AudioSource _audioSource;
    [Inject]
    private readonly AudioClipDataBase _audioClipDataBase;
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public int WaterAmount => _waterAmount;

    protected override void InitializeAtAwake()
    {
        TryGetComponent(out _audioSource);
        base.InitializeAtAwake();
        // The visual is positioned once at startup from the initial level, before any load.
        HandleWaterVisualization();
    }
    
    public void DecreaseWaterAmount(int decreaseAmount)
    {
        // Clamping stops the level at 0: for example, a sip of 5 from a level of 3 leaves 0 rather
        // than -2, which then hides the slots.
        _waterAmount = Mathf.Clamp(_waterAmount - decreaseAmount, 0, _maxWaterAmount);
        HandleWaterVisualization();
        HandleToggle();
    }

    public override void Use()
    {
        // The coroutine ends at once when the trough is already full.
        StartCoroutine(nameof(FillWater));
    }

    public override void ShowInfo()
    {
        if (WaterAmount >= _maxWaterAmount)
        {
            TooltipsHandler.SetCursor(CursorType.NoInteraction);
            TooltipsHandler.SetWarningOnOver(TranslationKeys.TroughFull);
        }
        else
        {
            TooltipsHandler.SetCursor(CursorType.FillWater);
            TooltipsHandler.SetLeftTooltip(TranslationKeys.FillTrough);
        }
            
        base.ShowInfo();
    }
    
    public WateringTroughSlot AssignSlot()
    {
        // An empty trough assigns nothing. Otherwise the first slot that is neither hidden nor
        // assigned is marked assigned and returned; null means no slot is free.
        if (_waterAmount == 0)
            return null;
        
        foreach (var slot in _wateringTroughSlots)
        {
            if (slot.UnableToUse || slot.IsAssigned)
                continue;
            
            slot.IsAssigned = true;
            return slot;
        }

        return null;
    }

    public SaveLoadInfo PassSaveInfo()
    {
        var saveLoadInfo = new SaveLoadInfo();
        // Only the level is persisted, in Int_1. LoadInfo reads the same field and reruns the
        // visual and slot refresh, because the value is written straight to the field.
        saveLoadInfo.Int_1 = _waterAmount;
        
        return saveLoadInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _waterAmount = saveLoadInfo.Int_1;
        HandleWaterVisualization();
        HandleToggle();
    }

    private void HandleWaterVisualization()
    {
        var localPosition = _waterObject.transform.localPosition;
        // The fraction of capacity interpolates between the two configured positions and is
        // written to the local z axis. For example, 500 of 1000 puts the water halfway between
        // _minWaterYpos and _maxWaterYpos.
        localPosition.z = Mathf.Lerp(_minWaterYpos, _maxWaterYpos, (float) _waterAmount / _maxWaterAmount);
        _waterObject.localPosition = localPosition;
    }
    
    private void ToggleSlotsHide(bool toggle)
    {
        foreach (var slot in _wateringTroughSlots)
        {
            slot.ToggleHide(toggle);
        }
    }

    private void HandleToggle()
    {
        // Slots are hidden exactly while the level is 0, and shown again as soon as any water is
        // added.
        ToggleSlotsHide(_waterAmount <= 0);
    }

    private System.Collections.IEnumerator FillWater()
    {
        if (WaterAmount >= _maxWaterAmount)
            yield break;
        
        Sequence openSequence = DOTween.Sequence();
        
        // The tap turns 180 degrees about Y, relative to the trough's own rotation, to open, and
        // turns back by the same amount once filling ends.
        openSequence.Append(_tapObjectTransform.DORotate(
            transform.eulerAngles + new Vector3(0, 180, 0), 0.5f, RotateMode.FastBeyond360));

        openSequence.Play();
        _waterParticle.Play();
        
        PlayWaterPouringSound(true);

        // Adds _amountOfFill every half second until full. For example, from 500 with steps of 100
        // it takes five steps, about 2.5 seconds plus a frame per step; the last step is clamped
        // to the capacity.
        while (_waterAmount < _maxWaterAmount)
        {
            yield return new WaitForSeconds(0.5f);
            _waterAmount = Mathf.Clamp(_waterAmount + _amountOfFill, 0, _maxWaterAmount);
            HandleWaterVisualization();
            HandleToggle();
            yield return null;
        }
        
        Sequence closeSequence = DOTween.Sequence();
        
        closeSequence.Append(_tapObjectTransform.DORotate(
            transform.eulerAngles - new Vector3(0, 180, 0), 0.5f, RotateMode.FastBeyond360));

        closeSequence.Play();
        _waterParticle.Stop();
        
        PlayWaterPouringSound(false);
    }
    
    private void PlayWaterPouringSound(bool isWaterPouring)
    {
        if (_audioSource == null)
            return;

        // Nothing plays when the audio source or the sound id is missing. Otherwise the pour sound
        // loops until it is stopped at the end of filling.
        if (_waterPouringSoundID == SoundID.UNASSIGNED)
            return;

        if (isWaterPouring)
        {
            _audioSource.clip = _audioClipDataBase.GetClip(_waterPouringSoundID);
            _audioSource.loop = true;
            _audioSource.Play();
        }
        else
        {
            _audioSource.Stop();
        }
    }

    #region Actions

    public bool CanDoAction(AnimalAI animalAi)
    {
        // Animals are not offered the trough while it is being dragged as furniture. Otherwise it
        // is offered while any slot is unassigned.
        if(gameObject.GetComponent<Furniture>().IsBeingDragged)
            return false;
        
        return _wateringTroughSlots.Any(x => x.IsAssigned == false);
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        // The trough only hands the animal a slot as its next action. The slot does the walking
        // and drinking, which is why DoActions and BreakAction here finish immediately.
        animalAi.AddAction(AssignSlot());
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public void FinishWithAction()
    {
    }

    #endregion
}
