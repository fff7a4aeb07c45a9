/*
 * Lists save files as toggle rows and lets the player load, overwrite or delete them; the same
 * component serves as a load panel or a save panel depending on _loadPanel. Enabling it disables
 * the buttons, blocks the pause menu's exit and builds rows from saves found under
 * persistentDataPath/Saves and persistentDataPath itself, and disabling destroys the rows and
 * lifts the block. Selecting a row, by toggle or double-click, sets _selectedFile and enables the
 * buttons, and each button handler checks that field again. Confirmation dialogs are raised
 * through the SignalBus, and _lockExit stops exit input from hiding the panel while one is open,
 * until the dialog's positive or negative action clears it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SaveLoadGamePanel : MonoBehaviour
{
    [Inject] private SaveLoadGameManager _saveLoadGameManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private InputData _input;
    [Inject] private DLCManager _dlcManager;
    [Inject] private HorseRidingSceneManager _horseRidingSceneManager;
    [Inject] private CustomSceneManager _customSceneManager;
    [Inject] private ParkManager _parkManager;

    [SerializeField] private GameObject _filePanelPrefab;
    [SerializeField] private ToggleGroup _filesParent;

    [SerializeField] private Button _loadButton;
    [SerializeField] private Button _deleteButton;

    [SerializeField] private TMP_InputField _inputFileName;

    /// <summary>
    /// When true, double-clicking a row loads it; otherwise double-clicking saves under the name in
    /// the input field.
    /// </summary>
    [SerializeField] private bool _loadPanel;

    /// <summary>
    /// Rows currently instantiated; filled by GeneratePanels and destroyed by ClearPanels.
    /// </summary>
    private List<SaveFilePanel> _panels = new List<SaveFilePanel>();
    private SaveFilePanel _selectedFile;
    private Animator _animator;

    /// <summary>
    /// Set while a confirmation dialog is shown, so exit input does not hide the panel underneath
    /// the dialog.
    /// </summary>
    private bool _lockExit;
    /// <summary>
    /// Toggle of the current selection, kept so that typing in the name field can switch it off.
    /// </summary>
    private Toggle _selectedToggle;

    private void OnEnable()
    {
        // The load button is optional, since a save-mode panel may have none, so it is checked
        // before use; the delete button is used without a check.
        if (_loadButton)
        {
            _loadButton.interactable = false;
        }

        _deleteButton.interactable = false;

        // Tells the pause menu to ignore its own exit while this panel is open; OnDisable sends
        // the matching false.
        _signalBus.Fire(new BlockExitPauseMenuEvent { Toggle = true });

        GeneratePanels();

        if (_inputFileName)
        {
            _inputFileName.text = "";
        }
    }

    private void OnDisable()
    {
        ClearPanels();
        _signalBus.Fire(new BlockExitPauseMenuEvent { Toggle = false });
    }

    private void Start()
    {
        // StartClosing uses this animator and only fires its Hide trigger; deactivating the object
        // is left to Close.
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        InputListener();
    }

    private void InputListener()
    {
        // Checked every frame; either exit input starts hiding unless a dialog has locked exit.
        if (_input.ExitUIPressed || _input.ExitPressed)
        {
            StartClosing();
        }
    }

    public void StartClosing()
    {
        if (_lockExit)
        {
            return;
        }

        _animator.SetTrigger("Hide");
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    private void GeneratePanels()
    {
        // Old rows are removed first, so rebuilding after a save or delete does not duplicate
        // entries.
        ClearPanels();

        List<SaveFile> files = new List<SaveFile>();
        List<SaveFile> save = _saveLoadGameManager.GetSaves(Application.persistentDataPath + "/Saves");
        List<SaveFile> save2 = _saveLoadGameManager.GetSaves(Application.persistentDataPath);
        // Both locations are merged, with rows from the Saves subfolder listed first.
        files = save.Concat(save2).ToList();

        if (files == null || files.Count == 0)
        {
            // With no saves the list stays empty and the buttons stay disabled as set in OnEnable.
            return;
        }

        foreach (SaveFile file in files)
        {
            SaveFilePanel panel = Instantiate(_filePanelPrefab, _filesParent.transform).GetComponent<SaveFilePanel>();
            Toggle panelToggle = panel.GetComponent<Toggle>();
            // A save needing a DLC that is unavailable and does not allow loading without it is
            // marked NotCompatible but keeps its plain name; EveryDLCAvailable has already told
            // the row which DLC is missing.
            if (!EveryDLCAvailable(file.DLCs, panel))
            {
                panel.FileName.text = file.FileName;
                panel.NotCompatible = true;
            }
            else if (file.notCompatible)
            {
                // Saves flagged not compatible show a translated message containing the file name,
                // in red; LoadGameButton ignores any row with NotCompatible set.
                List<TranslationParameter> parameters = new List<TranslationParameter>();
                parameters.Add(new TranslationParameter(TranslationKeys.SaveFile, file.FileName));
                panel.FileName.text = TranslationKeys.Translate(TranslationKeys.SaveNotCompatible, parameters.ToArray());
                panel.FileName.color = Color.red;
                panel.NotCompatible = true;
            }
            else
            {
                panel.FileName.text = file.FileName;
            }
            // Joining the shared ToggleGroup makes selection exclusive, so switching one row on
            // switches the previous one off and raises its false callback.
            panelToggle.group = _filesParent;
            panel.SceneName = file.SceneName;
            panel.SaveFileName = file.FileName;
            panel.Date.text = file.Date.ToString();
            // SavePatch holds the full path used by load and delete; SaveFileName is the name
            // shown and compared against the input field.
            panel.SavePatch = file.SavePath;

            // The lambda captures this iteration's panel and toggle, so each row reports itself.
            panelToggle.onValueChanged.AddListener((bool value) =>
            {
                SelectFile(value, panel, panelToggle);
            });

            panelToggle.isOn = false;

            DoubleClick panelDoubleClick = panel.GetComponent<DoubleClick>();
            // Double-click first selects the row so _selectedFile is set before the load or save
            // listener added below runs, as listeners run in the order they were added.
            panelDoubleClick.DoubleClicked.AddListener(() =>
            {
                SelectFile(true, panel, panelToggle);
            });

            if (_loadPanel)
            {
                panelDoubleClick.DoubleClicked.AddListener(LoadGameButton);
            }
            else
            {
                // In save mode the selection has already copied the row's name into the input
                // field, so SaveGameButton finds the matching row and asks to overwrite it.
                panelDoubleClick.DoubleClicked.AddListener(SaveGameButton);
            }

            _panels.Add(panel);
        }
    }

    /// <summary>
    /// Returns false if any listed DLC is both unavailable and not marked AllowToLoadWithoutThis;
    /// the loop continues after the first failure so every such DLC is reported to the row. A null
    /// list means the save needs none. Example: DLCs {2, 5} where only 5 is unavailable and not
    /// allowed gives false with one DLCNotAvailable call.
    /// </summary>
    private bool EveryDLCAvailable(int[] dlcs, SaveFilePanel panel)
    {
        bool available = true;
        if (dlcs == null)
        {
            return true;
        }

        foreach (int dlcInt in dlcs)
        {
            // Saved DLC entries are integers cast back to the DLCName enum.
            DLCName dlc = (DLCName)dlcInt;
            if (!_dlcManager.IsDLCAvailable(dlc) && !_dlcManager.GetDLC(dlc).AllowToLoadWithoutThis)
            {
                available = false;
                panel.DLCNotAvailable(dlc);
            }
        }
        return available;
    }

    /// <summary>
    /// With nothing selected the buttons are disabled again and no dialog opens. Otherwise exit is
    /// locked and a confirmation opens; confirming runs DeleteSelectedFile, declining only unlocks
    /// exit.
    /// </summary>
    public void DeleteButton()
    {
        if (_selectedFile == null)
        {
            if (_loadButton)
            {
                _loadButton.interactable = false;
            }
            _deleteButton.interactable = false;
            return;
        }

        TranslationParameter[] parameters = new TranslationParameter[] { new TranslationParameter(TranslationKeys.FileKey, _selectedFile.SaveFileName) };

        _lockExit = true;

        _signalBus.Fire(new CreateNotificationEvent
        {
            TitleKey = TranslationKeys.DeleteSavedFile,
            NotificationTranslationParameters = parameters,
            NotificationKey = TranslationKeys.SureToDelete,
            PositiveAction = DeleteSelectedFile,
            NegativeAction = UnlockExit,
        });
    }

    public void DeleteSelectedFile()
    {
        // Exit is unlocked first because this runs as the dialog's positive action.
        _lockExit = false;
        if (_selectedFile == null)
        {
            // The error dialog locks exit again until it is dismissed through UnlockExit.
            _lockExit = true;
            _signalBus.Fire(new CreateNotificationEvent
            {
                TitleKey = TranslationKeys.Error,
                NotificationKey = TranslationKeys.FileDeletingError,
                PositiveButtonKey = TranslationKeys.OK,
                PositiveAnswerOnly = true,
                NegativeAction = UnlockExit,
            });

            if (_loadButton)
            {
                _loadButton.interactable = false;
            }
            _deleteButton.interactable = false;
            return;
        }

        // Deletes by full path, then rebuilds the rows so the list matches the folders again.
        _saveLoadGameManager.DeleteSaveFile(_selectedFile.SavePatch);

        GeneratePanels();
    }

    public void LoadGameButton()
    {
        if (_selectedFile == null)
        {
            if (_loadButton)
            {
                _loadButton.interactable = false;
            }
            _deleteButton.interactable = false;
            return;
        }

        // Incompatible saves are ignored without a message; the row's text or DLC markers already
        // show why.
        if (_selectedFile.NotCompatible)
        {
            return;
        }

        string fileName = "";
        // fileName is passed by ref as the method requires; its value afterwards is not used here.
        SaveData save = _saveLoadGameManager.LoadDataGame(ref fileName, _selectedFile.SavePatch);

        // The same loaded data is handed to the three managers before the scene load starts.
        _horseRidingSceneManager.SaveData = save;
        _parkManager.SaveData = save;
        _saveLoadGameManager.SaveData = save;

        _saveLoadGameManager.SetupLoadFilePath(_selectedFile.SavePatch);

        // Saves with Version below 10 always open the Main scene; from 10 upward CurrentScene is
        // cast to SceneName and that scene is opened.
        if (save.Version < 10)// older that 1.7.0 beta05
        {
            _customSceneManager.LoadSceneAsync(SceneName.Main);
        }
        else// new
        {
            _customSceneManager.LoadSceneAsync((SceneName)save.CurrentScene);
        }
    }

    /// <summary>
    /// With no input field nothing happens; the name Auto_save is refused without a message; an
    /// empty name shows a notice; a name matching an existing row asks to overwrite; any other name
    /// saves at once.
    /// </summary>
    public void SaveGameButton()
    {
        if (_inputFileName == null)
        {
            return;
        }

        if (_inputFileName.text == "Auto_save")
        {
            return;
        }

        if (String.IsNullOrEmpty(_inputFileName.text))
        {
            _signalBus.Fire(new CreateNotificationEvent
            {
                TitleKey = TranslationKeys.MissingFileName,
                NotificationKey = TranslationKeys.EnterFileName,
                PositiveButtonKey = TranslationKeys.OK,
                PositiveAnswerOnly = true,
                NegativeAction = UnlockExit,
            });
            return;
        }

        // The match is exact and case-sensitive against each row's SaveFileName.
        for (int i = 0; i < _panels.Count; i++)
        {
            if (_panels[i].SaveFileName == _inputFileName.text)
            {
                // The matching row becomes the selection while the overwrite dialog is open.
                _selectedFile = _panels[i];
                TranslationParameter[] parameters = new TranslationParameter[] { new TranslationParameter(TranslationKeys.FileKey, _selectedFile.SaveFileName) };

                _lockExit = true;
                _signalBus.Fire(new CreateNotificationEvent
                {
                    TitleKey = TranslationKeys.OverwriteSavedFile,
                    NotificationTranslationParameters = parameters,
                    NotificationKey = TranslationKeys.SureToOverwrite,
                    PositiveAction = SaveGame,
                    NegativeAction = UnlockExit,
                });
                return;
            }
        }

        SaveGame();
    }

    /// <summary>
    /// Runs directly or as the overwrite dialog's positive action, which is why it clears the lock.
    /// The horse riding and park scenes first store their scene state and then pass their own save
    /// data to SaveDataGame; any other scene uses the manager's SaveGame. Rows are rebuilt and
    /// hiding starts afterwards.
    /// </summary>
    private void SaveGame()
    {
        _lockExit = false;

        if (Constants.CompareToCurrentScene(SceneName.HorseRiding))
        {
            _horseRidingSceneManager.SaveHorseScene(_inputFileName.text);
            _saveLoadGameManager.SaveDataGame(_horseRidingSceneManager.GetSaveData(), _inputFileName.text);
        }
        else if (Constants.CompareToCurrentScene(SceneName.Park))
        {
            _parkManager.SaveParkScene(_inputFileName.text);
            _saveLoadGameManager.SaveDataGame(_parkManager.GetSaveData(), _inputFileName.text);
        }
        else
        {
            _saveLoadGameManager.SaveGame(_inputFileName.text);
        }

        GeneratePanels();
        StartClosing();
    }

    private void UnlockExit()
    {
        _lockExit = false;
    }

    /// <summary>
    /// Deselection only forgets the toggle and keeps _selectedFile, so the buttons still act on the
    /// last chosen file. Selecting copies the row's name into the input field, so a following save
    /// targets that file.
    /// </summary>
    public void SelectFile(bool selected, SaveFilePanel filePanel, Toggle selectedToggle)
    {
        if (!selected)
        {
            _selectedToggle = null;
            return;
        }

        if (_inputFileName != null)
        {
            _inputFileName.text = filePanel.SaveFileName;
        }
        _selectedFile = filePanel;

        _selectedToggle = selectedToggle;
        if (_loadButton)
        {
            _loadButton.interactable = true;
        }
        _deleteButton.interactable = true;
    }

    public void DeselectToggle(Toggle toggle)
    {
        toggle.isOn = false;
    }

    private void ClearPanels()
    {
        if (_panels.Count == 0)
        {
            return;
        }

        // Each row object is destroyed, then the list is emptied, since Destroy does not remove
        // entries from it.
        for (int i = _panels.Count - 1; i >= 0; i--)
        {
            Destroy(_panels[i].gameObject);
        }

        _panels.Clear();
    }

    /// <summary>
    /// Typing in the name field switches the selected toggle off, so the highlight no longer
    /// suggests the typed name is that file; _selectedFile stays set.
    /// </summary>
    public void OnTextChanged()
    {
        if(_selectedToggle)
        {
            _selectedToggle.isOn = false;
        }
        _selectedToggle = null;
    }
}
