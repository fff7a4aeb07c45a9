/*
 * A carryable bag that stores collected horse poop up to _maxPoopAmount and saves that count. The
 * fill ratio drives a short scale tween on the model: lying down, the bag stretches in height, and
 * when held it widens instead. OpenBag and CloseBag swap which of the two models is shown.
 */
using DG.Tweening;
using TranslationSystem;
using UnityEngine;
using UnityEngine.Serialization;

public class HorsePoopBag : Interactable, ISaveLoad
{
    [SerializeField] private float _minScaleStrech = 0.3f;
    [SerializeField] private float _maxScaleStrech = 1f;

    [SerializeField] private GameObject _modelsParent;
    [SerializeField] private GameObject _closedBag;
    [SerializeField] private GameObject _openedBag;
    [SerializeField] private int _maxPoopAmount;

    [field:SerializeField] public Transform ReferenceShovelPosition { get; private set; }

    
    private float _startYScale = 2.6f;
    private int _currentPoopAmount = 0;


    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Later scales multiply this captured height, so the prefab's own size is kept as the
        // base.
        _startYScale = _modelsParent.transform.localScale.y;
        
        CloseBag();
        HandleVisualization(false);
    }

    /// <summary>
    /// Does nothing once the bag is full, so this path never raises the count past _maxPoopAmount.
    /// </summary>
    public void AddPoop()
    {
        if (!CanThrowPoopOut())
        {
            return;
        }
        _currentPoopAmount++;
        HandleVisualization(false);
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        HandleVisualization(true);
    }

    public override void AfterDrop()
    {
        base.AfterDrop();
        HandleVisualization(false);
    }

    public bool CanThrowPoopOut()
    {
        return _currentPoopAmount < _maxPoopAmount;
    }

    /// <summary>
    /// With min 0.3, max 1 and a bag half full, the resting bag gets height factor 0.65. When held,
    /// the lerp starts from 0.6 and gives width factor 0.8. Each change tweens over 0.2 seconds.
    /// </summary>
    private void HandleVisualization(bool held)
    {
        if (!held)
        {
            var standardScale = Mathf.Lerp(_minScaleStrech, _maxScaleStrech, (float)_currentPoopAmount / (float)_maxPoopAmount);
       
            _modelsParent.transform.DOScale(new Vector3(1f, standardScale, 1f) * _startYScale, 0.2f);
        }
        else
        {
            var heldScale = Mathf.Lerp(_minScaleStrech * 2f, _maxScaleStrech, (float)_currentPoopAmount / (float)_maxPoopAmount);
       
            _modelsParent.transform.DOScale(new Vector3(heldScale, 1f, heldScale) * _startYScale, 0.2f);
        }
    }

    public void OpenBag()
    {
        _openedBag.SetActive(true);
        _closedBag.SetActive(false);
    }

    public void CloseBag()
    {
        _openedBag.SetActive(false);
        _closedBag.SetActive(true);
    }

    public override void ShowUsageTooltip()
    {
        ShowUsageTooltip(TranslationKeys.HorsePoopBagUsage);
    }

    public SaveLoadInfo PassSaveInfo()
    {
        return new SaveLoadInfo() { Int_1 = _currentPoopAmount};
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _currentPoopAmount = saveLoadInfo.Int_1;
        HandleVisualization(false);
    }
}
