/*
 * Door that toggles open and closed on use, tweening its local Y with DOTween and playing an open
 * or close sound. Opening starts a once-per-second check that closes the door when the player has
 * moved away, unless the player is carrying a leash or ball. Closing cancels that check. ShowInfo
 * offers the opposite of the current state as tooltip and cursor.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class KittensDoor : Interactable
{
    [SerializeField]
    private AudioSource _audio;
    [SerializeField] 
    private SoundID _soundIDOpen = SoundID.Door_open;
    [SerializeField] 
    private SoundID _soundIDClose = SoundID.Door_close;
    
    [Inject]
    private readonly AudioClipDataBase _audioClipDataBase;

    private Vector3 _defaultPosition;
    private bool _opened;

    protected override void Initialize()
    {
        base.Initialize();
        // The closed height is captured at initialization; Close always tweens back to this local
        // Y.
        _defaultPosition = transform.localPosition;
    }

    public override void Use()
    {
        if (_opened)
        {
            Close();
            return;
        }
        
        Open();
    }

    private void AutoClosingDoors()
    {
        if (!_opened)
            return;

        // The door stays open while IsInDist holds for the player and door positions with a
        // distance of 4.
        if (InSightChecker.IsInDist(_player.transform.position, transform.position, 4))
            return;

        if (_player.HeldInteractable() != null && _player.HeldInteractable().TooltipsHandler != null)
        {
            if (_player.HeldInteractable().TooltipsHandler.GetItemID() == ItemID.Accesories_Leash
                || _player.HeldInteractable().TooltipsHandler.GetItemID() == ItemID.Toys_Ball)
                return;
        }        
        
        // If the player is focused on this door, the focus is refreshed before it closes.
        if (_player.FocusedInteractable() == this)
            _player.GetPlayerFocus().RefreshFocus();
            
        Close();
    }

    private void Open()
    {
        _opened = true;
        // The first check runs immediately, then again every second until Close cancels it.
        InvokeRepeating(nameof(AutoClosingDoors), 0, 1);
        transform.DOLocalMoveY(0.45f, 1.0f);

        _audio.clip = _audioClipDataBase.GetClip(_soundIDOpen);
        _audio.Play();
    }

    private void Close()
    {
        _opened = false;
        CancelInvoke(nameof(AutoClosingDoors));
        transform.DOLocalMoveY(_defaultPosition.y, 1.0f);
        
        _audio.clip = _audioClipDataBase.GetClip(_soundIDClose);
        _audio.Play();
    }

    public override void ShowInfo()
    {
        if (_player.FocusedInteractable() != this)
            return;

        // The tooltip names the action the next Use will perform: Close while open, Open while
        // closed.
        string openText = _opened ? TranslationKeys.Close : TranslationKeys.Open;
        
        if (TooltipsHandler)
        {
            TooltipsHandler.SetLeftTooltip(openText);

            if (_opened)
                TooltipsHandler.SetCursor(CursorType.CloseDoor);
            else 
                TooltipsHandler.SetCursor(CursorType.OpenDoor);
            
            TooltipsHandler.ShowInfo();
        }
        
        base.ShowInfo();
    }
}
