/*
 * Counts items thrown into the bin and raises a trash mesh between a minimum and a maximum local
 * height as the count grows. When the count reaches its limit, it resets to zero and a trash bag
 * is spawned with a removal sound. Use advances the counter and schedules the height refresh after
 * AnimationTime. Focus and interaction callbacks drive the lid's Open and Close animator triggers.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Bin : Interactable
{
    public Transform ThrowPoint;
    public float AnimationTime = 0.5f;
    public float Height = 1f;
    [SerializeField] private Transform _trash;
    [SerializeField] private float _minHeight = 0.17f;
    [SerializeField] private float _maxHeight = 0.5f;
    [SerializeField] private int _maxAmountOfGarbage = 10;
    [SerializeField] private Transform _bagPos;
    [SerializeField] private GameObject _trashBagPref;
    [SerializeField] private AudioSource _throwingOutSource;
    [SerializeField] private AudioSource _removingTrashesSource;
    [SerializeField] private Animator _binAnimator;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;
    [SerializeField] private SoundID _soundOfThrowingOut = SoundID.Trash_TrowOut;

    /// <summary>
    /// Items thrown in since the last bag. After Use returns it is always between 0 and
    /// _maxAmountOfGarbage - 1, because reaching the limit resets it.
    /// </summary>
    private int _amountOfGarbage;

    public override void Use()
    {
        base.Use();
        _amountOfGarbage++;
        if (_amountOfGarbage >= _maxAmountOfGarbage)
        {
            _amountOfGarbage = 0;
            CreateTrashBag();
        }

        // Runs AnimationTime seconds later, so the level moves after the throw has had time to
        // play out rather than at once.
        Invoke(nameof(RefreshHeight), AnimationTime);
        
        _player.UnpressedToDrop();
    }

    private void RefreshHeight()
    {
        // Linear in the fill ratio; the cast avoids integer division. With defaults 0.17, 0.5 and
        // 10, five items give 0.17 + 0.33 * 0.5 = 0.335, and a fresh bag (count 0) gives 0.17.
        float height = _minHeight + (_maxHeight - _minHeight) * ((float)_amountOfGarbage / _maxAmountOfGarbage);
        if (_trash != null)
            _trash.localPosition = new Vector3(0, height, 0);
    }

    private void CreateTrashBag()
    {
        _removingTrashesSource.clip = _audioClipDataBase.GetClip(SoundID.Trash_Remove);
        _removingTrashesSource.Play();
        if (_bagPos != null)
            Instantiate(_trashBagPref, _bagPos.position, Quaternion.Euler(-90, 0,0));
    }

    /// <summary>
    /// Only plays the configured throw sound; the counter is advanced by Use, not here.
    /// </summary>
    public void TrashEntered()
    {
        _throwingOutSource.clip = _audioClipDataBase.GetClip(_soundOfThrowingOut);
        _throwingOutSource.Play();
    }
    
    public override void OnEnterCrossInteraction()
    {
        OpenBin();
        base.OnEnterCrossInteraction();
    }

    public override void OnEnterNoInteraction()
    {
        CloseBin();
        base.OnEnterNoInteraction();
    }

    public override void OnEndFocus()
    {
        CloseBin();
        base.OnEndFocus();
    }

    public void OpenBin()
    {
        if (_binAnimator)
        {
            // Clearing the opposite trigger first stops a still-pending Close from firing right
            // after Open when focus changes quickly.
            _binAnimator.ResetTrigger("Close");
            _binAnimator.SetTrigger("Open");
        }
    }

    public void CloseBin()
    {
        if (_binAnimator)
        {
            _binAnimator.ResetTrigger("Open");
            _binAnimator.SetTrigger("Close");
        }
    }
}
