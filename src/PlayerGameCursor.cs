/*
 * Shows one in-game cursor object out of a serialized list, scaling it in while the others shrink
 * away, and recolours the cursor images from the current game settings. Signal bus events drive
 * it. Cursor change requests pass through a lock flag that tooltip lock events set. Settings
 * refresh events recolour the cursor and show the normal one again. The current type is cached, so
 * a repeated request for the same type does nothing, and in the editor the list can be filled with
 * one entry per CursorType value.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


public class PlayerGameCursor : MonoBehaviour
{
    /// <summary>
    /// Inspector toggle: when it is switched on, OnValidate adds the missing entries and switches
    /// it back off.
    /// </summary>
    [SerializeField] private bool _refresh;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameSetting _gamesetting;
    [Inject] private readonly PlayerHandle _playerHandle;
    
    [SerializeField] private List<CursorTooltip> _cursors = new List<CursorTooltip>();

    /// <summary>
    /// Starts as Hidden, so the first request for any other type is applied.
    /// </summary>
    private CursorType _type = CursorType.Hidden;
    private bool _locked;

    private void ChangeCursor(CursorType newCursor)
    {
        if (newCursor == _type) return;
        var found = false;
        for (var i = 0; i < _cursors.Count; i++)
        {
            // A size setting of exactly 1 hides every cursor object instead of showing the
            // requested one, and still counts as found, so no error is logged.
            if (_gamesetting.CurrentSetting.GameCursorSize == 1)
            {
                found = true;
                // Killing running tweens first stops an earlier show or hide tween from overriding
                // the new state.
                _cursors[i].CursorObject.transform.DOKill();
                _cursors[i].CursorObject.SetActive(false);
            }
            else
            {
                if (_cursors[i].CursorType == newCursor)
                {
                    found = true;
                    _cursors[i].CursorObject.SetActive(true);
                    _cursors[i].CursorObject.transform.DOKill();
                    // The shown cursor pops from zero up to the size setting over 0.25 seconds
                    // with an overshoot ease; SetUpdate(true) runs it on unscaled time, so it also
                    // plays while time scale is zero.
                    _cursors[i].CursorObject.transform.localScale = Vector3.zero;
                    _cursors[i].CursorObject.transform.DOScale(_gamesetting.CurrentSetting.GameCursorSize, 0.25f)
                        .SetEase(Ease.OutBack).SetUpdate(true);
                }
                else
                {
                    // The other cursors stay active but shrink to zero scale over 0.15 seconds.
                    _cursors[i].CursorObject.transform.DOKill();
                    _cursors[i].CursorObject.transform.DOScale(0, 0.15f)
                        .SetEase(Ease.InBack).SetUpdate(true);
                }
            }
        }

        // Recorded even when nothing matched, so a repeated request for the same unknown type
        // returns early and is not logged again.
        _type = newCursor;

        if (!found) Debug.LogError($"Don't know how to handle CursorType: {newCursor}");
    }

    private void RefreshCursor()
    {
        // Skipped while the player handle is in usable mode, which leaves the current cursor and
        // colours untouched.
        if (_playerHandle.UsableMode)
            return;
        ChangeColor();
        // Switching to Hidden first makes the following Normal request differ from the cached
        // type, so Normal is applied again with the new size even if it was already current.
        ChangeCursor(CursorType.Hidden);
        ChangeCursor(CursorType.Normal);
    }
    
    private void ChangeColor()
    {
        // Collects the images on each cursor object and its children, inactive ones included,
        // unless the entry opts out of recolouring.
        List<Image> imagesToChange = new ();
        foreach (var cursor in _cursors)
        {
            if (cursor.DontChangeColors)
                continue;
            if(cursor.CursorObject.TryGetComponent(out Image img))
            {
                imagesToChange.Add(img);
            }
            var images = cursor.CursorObject.GetComponentsInChildren<Image>(true);
            if (images != null && images.Length > 0 )
            {
                imagesToChange.AddRange(images);
            }
        }

        foreach (Image image in imagesToChange)
        {   
            image.color = _gamesetting.CurrentSetting.GameCursorColor;
        }
    }


    private void OnEnable()
    {
        _signalBus.Subscribe<ChangeCursorEvent>(ChangeCursor);
        _signalBus.Subscribe<LockToolTipsEvent>(LockToolTips);
        _signalBus.Subscribe<RefreshSettingsEvent>(RefreshCursor);
        // Applies the current settings once on enable, because refresh events raised while the
        // object was disabled were not received.
        RefreshCursor();
    }


    private void OnDisable()
    {
        _signalBus.Unsubscribe<ChangeCursorEvent>(ChangeCursor);
        _signalBus.Unsubscribe<LockToolTipsEvent>(LockToolTips);
        _signalBus.Unsubscribe<RefreshSettingsEvent>(RefreshCursor);
    }

    [System.Serializable]
    private class CursorTooltip
    {
        public CursorType CursorType;
        public GameObject CursorObject;
        public string CursorsName = "Unnamed";
        public bool DontChangeColors;
        public CursorTooltip(CursorType type)
        {
            CursorType = type;
        }

        public void RefreshName()
        {
            // An unassigned object gives names such as " --Unnasigned--Normal"; an assigned one
            // gives just the type name.
            CursorsName = ((CursorObject != null) ? "" : " --Unnasigned--") + CursorType.ToString();
        }
    }


    private void OnValidate()
    {
        for (var i = 0; i < _cursors.Count; i++)
        {
            _cursors[i].RefreshName();
        }

        if (!_refresh)
            return;

        _refresh = false;

        // Indexes 0 to count-1 are cast to CursorType, so entries are added only for enum values
        // in that range, and each one that has no entry gets a new entry with no object.
        var arrayLength = System.Enum.GetValues(typeof(CursorType)).Length;
        for (var i = 0; i < arrayLength; i++)
        {
            var found = false;
            for (var j = 0; j < _cursors.Count; j++)
            {
                found = _cursors[j].CursorType == (CursorType)i;
                if (found)
                    break;
            }

            if (found == false)
                _cursors.Add(new CursorTooltip((CursorType)i));
        }
    }

    private void ChangeCursor(ChangeCursorEvent myEvent)
    {
        // Requests are ignored while tooltips are locked; the ignored type is not queued to apply
        // after unlocking.
        if (_locked)
            return;

        if (_type == myEvent.Cursor)
            return;

        ChangeCursor(myEvent.Cursor);
    }

    private void LockToolTips(LockToolTipsEvent myEvent)
    {
        _locked = myEvent.Locked;
    }
}
