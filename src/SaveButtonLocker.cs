/*
 * Keeps the Save As and Save to File buttons in step with the gameplay save lock each time the
 * component is enabled. It switches their interactability, tint and localized label together, then
 * asks the pause menu to refresh its save text. A separate public method raises a notification
 * explaining why saving is locked.
 */
using System;
using UnityEngine;
using Zenject;
using UI;
using I2.Loc;
using UI.Pause;
using UI.Notification.Event;
using Visual.Translation;
using UnityEngine.UI;

public class SaveButtonLocker : MonoBehaviour
{
    [Serializable]
    public class SaveButton
    {
        public Button Button;
        public Localize Localize;
        public Image Image;
    }

    [Inject] private GameplaySettings _gamePlaySetting;
    [Inject] private SignalBus _signalBus;

    
    [SerializeField] private Color _lockedColor = Color.gray;
    [SerializeField] private Color _unlockedColor = Color.green;
    [SerializeField] private SaveButton _buttonSaveAs;
    [SerializeField] private SaveButton _buttonSaveToFile;
    [SerializeField] private PauseMenu _pauseMenu;

    private void OnEnable()
    {
        // Only the Save As button is checked: if its interactable flag already matches the lock
        // state, both buttons are taken as current and nothing is redone. For example, a lock with
        // Save As still interactable falls through and greys out both buttons.
        if(_buttonSaveAs.Button.interactable && !_gamePlaySetting.BlockedSave.Locked)
        {
            return;
        }
        else if(!_buttonSaveAs.Button.interactable && _gamePlaySetting.BlockedSave.Locked)
        {
            return;
        }


        _buttonSaveAs.Button.interactable = !_gamePlaySetting.BlockedSave.Locked;
        _buttonSaveAs.Image.color = _gamePlaySetting.BlockedSave.Locked ? _lockedColor : _unlockedColor;
        _buttonSaveAs.Localize.SetTerm(_gamePlaySetting.BlockedSave.Locked ? TranslationKeys.BlockedSavingButton : TranslationKeys.SaveAsButton);

        _buttonSaveToFile.Button.interactable = !_gamePlaySetting.BlockedSave.Locked;
        _buttonSaveToFile.Image.color = _gamePlaySetting.BlockedSave.Locked ? _lockedColor : _unlockedColor;
        _buttonSaveToFile.Localize.SetTerm(_gamePlaySetting.BlockedSave.Locked ? TranslationKeys.BlockedSavingButton : TranslationKeys.SaveToFileButton);

        _pauseMenu.RefreshSaveText();
    }


    public void NotificationWhyBlocked()
    {
        // Does nothing while saving is allowed, so no notification is sent.
        if(!_gamePlaySetting.BlockedSave.Locked)
        {
            return;
        }

        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.GetBlockedSaveButtonReasonText(_gamePlaySetting.BlockedSave.GetReason())));
    }
}
