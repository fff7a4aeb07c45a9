/*
 * Shows and hides UI through two animators by setting their "Show" and "Hide" triggers. While the
 * component is enabled, ShowUIEvent and HideUIEvent drive both animators, and Update re-checks the
 * player's distance every frame to drive the main animator (in mode 2 it also checks which way the
 * player faces). _uiMode picks the behaviour: modes 1 and 2 are the proximity checks, mode 3
 * forces the main animator hidden and lets only the overlay show, and any other value keeps the
 * overlay hidden. While the player's UsableMode is set, show requests are ignored but hide
 * requests still go through.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

public class NeedsState : MonoBehaviour
{
    [Header("Main")]
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _animatorOverlay;
    [SerializeField] private TMP_Text _nameLabel;

    [Header("Needs")] 
    [SerializeField] private float _showUIRadius = 3;
    [SerializeField] private float _deltaAngle = 30;
    [SerializeField] private Image _hunger;
    [SerializeField] private Image _thirst;
    [SerializeField] private Image _bladder;
    [SerializeField] private Image _fun;
    [SerializeField] private Image _hygiene;
    [SerializeField] private Image _health;
    [Header("State")]
    [SerializeField] private Image _state;
    [SerializeField] private Image _sadIcon;
    [SerializeField] private Image _neutralIcon;
    [SerializeField] private Image _happyIcon;
    [Inject] private PlayerHandle _player;
    [Inject] private SignalBus _signalBus;

    private int _uiMode;

    /// <summary>
    /// Both handlers for each signal are subscribed here and removed in OnDisable, so a disabled
    /// component reacts to neither signal.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<ShowUIEvent>(ShowUI);
        _signalBus.Subscribe<ShowUIEvent>(ShowUIOverlay);
        _signalBus.Subscribe<HideUIEvent>(HideUI);
        _signalBus.Subscribe<HideUIEvent>(HideUIOverlay);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ShowUIEvent>(ShowUI);
        _signalBus.Unsubscribe<ShowUIEvent>(ShowUIOverlay);
        _signalBus.Unsubscribe<HideUIEvent>(HideUI);
        _signalBus.Unsubscribe<HideUIEvent>(HideUIOverlay);
    }

    private void Update()
    {
        RefreshUI();
    }

    private void Start()
    {
    }

    private void RefreshUI()
    {
        if (_uiMode == 1)
        {
            // The squared distance is compared to _showUIRadius as it is, so with the default of 3
            // the UI shows within about 1.73 units.
            if((_player.transform.position - gameObject.transform.position).sqrMagnitude < _showUIRadius)
                ShowUI();
            else
                HideUI();
            return;
        }

        if (_uiMode == 2)
        {
            // This vector points from the player to this object, so the angle below measures how
            // far the object lies from the player's forward direction.
            var vecToNpc = gameObject.transform.position - _player.transform.position;
            if ((vecToNpc).sqrMagnitude < _showUIRadius)
            {
                // Vector3.Angle is unsigned and runs from 0 to 180, so with _deltaAngle at 30 the
                // object must lie within 30 degrees to either side of the player's forward.
                if (Vector3.Angle(vecToNpc, _player.transform.forward) < _deltaAngle)
                    ShowUI();
                else
                    HideUI();
            }
            else
                HideUI();
        }
    }

    
    
    private void ShowUIOverlay()
    {
        if(!_animatorOverlay || _player.UsableMode)
            return;
        if (_uiMode != 3)
        {
            _animatorOverlay.SetTrigger("Hide");
            return;
        }
        // Clearing the opposite trigger first stops a Hide left pending by an earlier call from
        // firing after Show and undoing it.
        _animatorOverlay.ResetTrigger("Hide");
        _animatorOverlay.SetTrigger("Show");
    }
    private void HideUIOverlay()
    {
        if(!_animatorOverlay)
            return;
        if (_uiMode != 3)
        {
            _animatorOverlay.SetTrigger("Hide");
            return;
        }
        _animatorOverlay.ResetTrigger("Show");
        _animatorOverlay.SetTrigger("Hide");
    }
    private void ShowUI()
    {
        if(!_animator || _player.UsableMode)
            return;
        
        // In mode 3 a show request hides the main animator, while ShowUIOverlay shows the overlay
        // in its place.
        if (_uiMode == 3)
        {
            _animator.SetTrigger("Hide");
            return;
        }
        _animator.ResetTrigger("Hide");
        _animator.SetTrigger("Show");
    }

    private void HideUI()
    {
        if(!_animator)
            return;
        if (_uiMode == 3)
        {
            _animator.SetTrigger("Hide");
            return;
        }
        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Hide");
    }
}
