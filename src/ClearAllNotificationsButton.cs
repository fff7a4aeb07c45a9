/*
 * Switches a button between locked and unlocked looks: each state sets the image color and enables
 * or disables the Button and ChangeCursorOnOver components together.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(Button))]
public class ClearAllNotificationsButton : MonoBehaviour
{
    [SerializeField] private Color _unlockedColor;
    [SerializeField] private Color _lockedColor;

    [SerializeField] private Image _buttonImage;
    [SerializeField] private Button _button;
    [SerializeField] private ChangeCursorOnOver _cursorOnOver;
    
    private void Start()
    {
        // Replaces any references set in the Inspector with the components found on this same
        // object.
        _button = GetComponent<Button>();
        _buttonImage = GetComponent<Image>();
        _cursorOnOver = GetComponent<ChangeCursorOnOver>();
    }

    public void SetLockState(bool isUnlocked)
    {
        if (isUnlocked == true)
        {
            SetUnlocked();
        }
        else
        {
            SetLocked();
        }
    }

    private void SetLocked()
    {
        _buttonImage.color = _lockedColor;
        _button.enabled = false;
        // Disabling ChangeCursorOnOver runs its OnDisable, which resets the cursor if the pointer
        // was over it.
        _cursorOnOver.enabled = false;
    }

    private void SetUnlocked()
    {
        _buttonImage.color = _unlockedColor;
        _button.enabled = true;
        _cursorOnOver.enabled = true;
    }
}
