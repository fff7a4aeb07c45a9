/*
 * Runs an in-game developer console with debug shortcuts. Awake builds a list of named commands
 * whose actions mostly fire SignalBus events or call injected services. EnteredCommandHandler
 * matches the first word of the input field against that list, parses any arguments by the
 * command's generic type, and echoes the outcome through AddToConsoleLog. Update polls input every
 * frame for console scrolling, last-command recall, and shortcuts that toggle a performance
 * overlay and the UI canvases cached in OnEnable. Log writes error and exception messages to the
 * console and raises an error event at most once per ten-second window. File helpers build or read
 * a log path under persistentDataPath.
 */
using System;
using System.IO;
using System.Collections;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// Performance overlay object; Start hides it and Ctrl+Y toggles it.
    /// </summary>
    [SerializeField] private GameObject _graphy;
    /// <summary>
    /// Root whose child Canvas components are cached in OnEnable and switched together by ToggleUI.
    /// </summary>
    [SerializeField] private GameObject _ui;

    [SerializeField] private Animator _consoleAnimator;
    [SerializeField] private TMP_Text _consoleLog;
    [SerializeField] private TMP_InputField _consoleInput;
    /// <summary>
    /// Content transform that ScrollRectInput shifts 20 units vertically on each frame scroll input
    /// is set.
    /// </summary>
    [SerializeField] private RectTransform _scrollRectContext;
    /// <summary>
    /// AddToConsoleLog turns this layout group off and EnableVerticalGroup turns it back on a frame
    /// later, which forces a relayout.
    /// </summary>
    [SerializeField] private VerticalLayoutGroup _verticalLayoutGroup;
    [SerializeField] private bool _consoleEnabled = false;

    [Inject] private readonly InputData _input;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly ItemsFiles _itemsFiles;
    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly GameDifficulty _difficulty;
    [Inject] private readonly FundsManager _funds;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly AnimalsToTake _animalsToTake;
    [Inject] private readonly HumansDatabase _humansDatabase;
    [Inject] private readonly MyAnimalsDataBase _myAnimals;

    private bool _consoleIsOn;
    /// <summary>
    /// Starts true because the cached canvases are assumed visible, so the first ToggleUI call
    /// disables every cached canvas whatever its current state.
    /// </summary>
    private bool _uiIsOn = true;
    /// <summary>
    /// Filled in OnEnable from active children only, since GetComponentsInChildren skips inactive
    /// objects by default; canvases activated later are not toggled.
    /// </summary>
    private Canvas[] _canvasObjects;

    /// <summary>
    /// EnteredCommandHandler searches this list in order, so when two commands share an Id the
    /// first entry wins.
    /// </summary>
    private List<DebugCommandBase> _commandList;

    /// <summary>
    /// Holds every line logged so far; the full text is reassigned to _consoleLog on each append.
    /// </summary>
    private readonly StringBuilder _consoleHistory = new StringBuilder();
    /// <summary>
    /// Recalled by the console-up input; only non-empty submissions overwrite it.
    /// </summary>
    private string _lastCommand = "";
    /// <summary>
    /// File name taken from the logger and joined to persistentDataPath/Logs by the file helpers.
    /// </summary>
    private string _logName;
    /// <summary>
    /// True while an ErrorOccurredEvent cooldown runs; UnlockErrorEvent clears it after ten
    /// seconds.
    /// </summary>
    private bool _blockErrorEvent = false;

    void Awake()
    {
        // The command lambdas read injected fields only when they are invoked, so building them
        // here does not depend on injection having run yet.
        PrepareCommands();
    }

    private void OnEnable()
    {
        _logName = _logger.GetCurrentLogFileName();
        _canvasObjects = _ui.GetComponentsInChildren<Canvas>();
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= Log;
    }

    void Start()
    {
        // The overlay starts hidden whatever its state in the scene; Ctrl+Y shows it again.
        _graphy.SetActive(false);
    }

    void Update() 
    { 
        // Runs every frame in this order: scrolling, then shortcut keys, then recall of the last
        // command into the input field.
        ScrollRectInput();
        InputHandler(); 
        InsertLastCommand();
    }

    /// <summary>
    /// Splits the input on single spaces, looks for a command whose Id equals the first token, and
    /// dispatches by the command's concrete generic type. Argument errors are reported in the log
    /// but still clear the field. Empty input splits into one empty token, which matches none of
    /// the listed Ids.
    /// </summary>
    public void EnteredCommandHandler()
    {
        // Pressing Enter on an empty field keeps the previous recall value.
        if (!string.IsNullOrEmpty(_consoleInput.text))
        {
            _lastCommand = _consoleInput.text;
        }
        
        // Splitting on one space keeps empty tokens, so "spawn_item  X" with two spaces gives an
        // empty second token, and parsing it fails.
        string[] consoleCommand = _consoleInput.text.Split(' ');
        for (var i = 0; i < _commandList.Count; i++)
        {
            // When an Id matches but the command's type is none of the four handled below, the
            // search moves on to the next entry.
            if (_commandList[i].Id == consoleCommand[0])
            {
                if (_commandList[i] is DebugCommand debug)
                {
                    AddToConsoleLog("> " + _consoleInput.text);
                    debug.Invoke();
                    ResetInputField();
                    return;
                }

                if (_commandList[i] is DebugCommand<ItemID> debugID)
                {
                    AddToConsoleLog("> " + _consoleInput.text);
                    // Enum.TryParse without ignoreCase is case-sensitive and also accepts numeric
                    // text, so "spawn_item 5" parses to the ItemID whose value is 5.
                    if (consoleCommand.Length > 1 && Enum.TryParse(consoleCommand[1], out ItemID itemId))
                    {
                        debugID.Invoke(itemId);
                    }
                    else
                    {
                        AddToConsoleLog("Wrong parameter");
                    }
                    ResetInputField();
                    return;
                }

                // A bare command name with no argument is reported as a wrong parameter.
                if (_commandList[i] is DebugCommand<string> debugS)
                {
                    AddToConsoleLog("> " + _consoleInput.text);
                    if (consoleCommand.Length > 1)
                    {
                        // Only the second token is passed on; any words after it are ignored.
                        debugS.Invoke(consoleCommand[1]);
                    }
                    else
                    {
                        AddToConsoleLog("Wrong parameter");
                    }
                    ResetInputField();
                    return;
                }

                if (_commandList[i] is DebugCommand<DifficultySetting, float> debugV)
                {
                    AddToConsoleLog("> " + _consoleInput.text);
                    // Both the setting and the value tokens are required; for example, "difficulty
                    // X 1.5" gives three tokens.
                    if (consoleCommand.Length < 3)
                    {
                        AddToConsoleLog("Wrong parameter");
                    }
                    else if (!Enum.TryParse(consoleCommand[1], out DifficultySetting difficultySetting))
                    {
                        AddToConsoleLog("Wrong difficulty parameter: " + consoleCommand[1]);
                    }
                    else if (!float.TryParse(consoleCommand[2], out float parsedValue))
                    {
                        // float.TryParse uses the current culture, so the system locale decides
                        // whether "1.5" or "1,5" is accepted.
                        AddToConsoleLog("Wrong value parameter: " + consoleCommand[2]);
                    }
                    else
                    {
                        debugV.Invoke(difficultySetting, parsedValue);
                    }
                    ResetInputField();
                    return;
                }
            }
        }

        // Reached when no Id matches, or when a matching command has an unhandled type.
        AddToConsoleLog("Command not recognized.");
        ResetInputField();
    }

    void InsertLastCommand()
    {
        // On each frame the flag is set, this overwrites whatever is typed with the last submitted
        // command.
        if (_input.ConsoleUpPressed)
        {
            _consoleInput.text = _lastCommand;
        }
    }

    private void ScrollRectInput()
    {
        // Up input moves the content down by 20 units and down input moves it up; if both are set
        // in one frame they cancel out.
        if (_input.ScrollConsoleUpPressed)
        {
            Vector3 currentPosition = _scrollRectContext.position;
            currentPosition.y -= 20f;
            _scrollRectContext.position = currentPosition;
        }

        if (_input.ScrollConsoleDownPressed)
        {
            Vector3 currentPosition = _scrollRectContext.position;
            currentPosition.y += 20f;
            _scrollRectContext.position = currentPosition;
        }
    }

    /// <summary>
    /// Creates every console command object; only commands placed in _commandList at the end can be
    /// reached from the input field.
    /// </summary>
    void PrepareCommands()
    {
        DebugCommand free_money = new DebugCommand(
            "free_money",
            "It will give you 50,000 cash",
            "free_money",
            () =>
            {
                AddToConsoleLog("You got 50,000 cash.");
                _funds.ChangeFunds(50000);
            }
        );

        DebugCommand testSummary = new DebugCommand(
            "test_summary",
            $"Test adoption summary with adjusted parameters in {typeof(AdoptionSummary)}",
            "test_summary",
            () =>
            {
                _signalBus.Fire(new AdoptionSummaryEvent());
            }
        );

        DebugCommand makeMeFamous = new DebugCommand(
            "make_me_famous",
            "It will give 500 reputation",
            "make_me_famous",
            () =>
            {
                AddToConsoleLog("You got 500 reputation.");
                // A ChangeReputationEvent targets one shelter, so two events are needed to raise
                // both Main and Horses.
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 500,
                    AutoNotification = true,
                    ShelterName = ShelterName.Main
                });

                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 500,
                    AutoNotification = true,
                    ShelterName = ShelterName.Horses
                });
            }
        );

        DebugCommand makeMeFamous2 = new DebugCommand(
            "make_me_famous2",
            "It will give 5 000 000 reputation",
            "make_me_famous2",
            () =>
            {
                AddToConsoleLog("You got 5 000 000 reputation.");
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 5000000,
                    AutoNotification = true,
                    ShelterName = ShelterName.Main
                });
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 5000000,
                    AutoNotification = true,
                    ShelterName = ShelterName.Horses
                });
            }
        );

        DebugCommand makeMeFamousH = new DebugCommand(
            "make_me_famous_horses",
            "It will give 500 reputation",
            "make_me_famous_horses",
            () =>
            {
                AddToConsoleLog("You got 500 reputation in horse shelter.");
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 500,
                    AutoNotification = true,
                    ShelterName = ShelterName.Horses
                });
            }
        );

        DebugCommand makeMeFamousM = new DebugCommand(
            "make_me_famous_main",
            "It will give 500 reputation to main shelter",
            "make_me_famous_main",
            () =>
            {
                AddToConsoleLog("You got 500 reputation in main shelter.");
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 500,
                    AutoNotification = true,
                    ShelterName = ShelterName.Main
                });
            }
        );

        DebugCommand makeMeFamous2H = new DebugCommand(
            "make_me_famous2_horses",
            "It will give 500 reputation",
            "make_me_famous2_horses",
            () =>
            {
                AddToConsoleLog("You got 5000000 reputation in horse shelter.");
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 5000000,
                    AutoNotification = true,
                    ShelterName = ShelterName.Horses
                });
            }
        );

        DebugCommand makeMeFamous2M = new DebugCommand(
            "make_me_famous2_main",
            "It will give 500 reputation to main shelter",
            "make_me_famous2_main",
            () =>
            {
                AddToConsoleLog("You got 5000000 reputation in main shelter.");
                _signalBus.Fire(new ChangeReputationEvent
                {
                    ReputationChange = 5000000,
                    AutoNotification = true,
                    ShelterName = ShelterName.Main
                });
            }
        );

        DebugCommand passTask = new DebugCommand(
            "skip_task",
            "Just skip task",
            "skip_task",
            () =>
            {
                _signalBus.Fire(new ForcePassTaskEvent());
            }
        );

        DebugCommand passMission = new DebugCommand(
            "skip_mission",
            "Just skip mission",
            "skip_mission",
            () =>
            {
                _signalBus.Fire(new SkipMissionEvent());
            }
        );

        DebugCommand hardware = new DebugCommand(
            "hardware",
            "Display hardware info",
            "hardware",
            () =>
            {
                AddToConsoleLog(
                    $"Hardware: {SystemInfo.processorType}, System RAM: {SystemInfo.systemMemorySize}MB, {SystemInfo.operatingSystem}, {SystemInfo.graphicsDeviceName}, VRAM: {SystemInfo.graphicsMemorySize}MB, Resolution: {Screen.width}x{Screen.height}");
            }
        );

        DebugCommand getAllItemsID = new DebugCommand(
            "show_items_id",
            "Lists the id of all available items",
            "show_items_id",
            () =>
            {
                AddToConsoleLog("Items id:");
                // Casts each integer from 3 up to one less than the number of ItemID values and
                // prints its name, so the integers 0 to 2 are not listed.
                for (int i = 3; i < Enum.GetValues(typeof(ItemID)).Length; i++)
                {
                    AddToConsoleLog(((ItemID)i).ToString());
                }
            }
        );

        DebugCommand<ItemID> spawnItemByID = new DebugCommand<ItemID>(
            "spawn_item",
            "Spawns item in front of player by ID: spawn_item <ItemID>",
            "spawn_item <ID>",
            (id) =>
            {
                // When no prefab is found, the command reports it and spawns nothing.
                GameObject item = _itemsFiles.GetPrefab(id);
                if(item == null)
                {
                    AddToConsoleLog("Item not found");
                    return;
                }
                // DiContainer.InstantiatePrefab injects dependencies into the new object, which
                // appears two units along the player's forward direction, unrotated and without a
                // parent.
                _diContainer.InstantiatePrefab(item, _player.transform.position + _player.transform.forward * 2f, Quaternion.identity, null);
            }
        );

        DebugCommand sendEmail = new DebugCommand(
            "send_email",
            "A test email will be sent ",
            "send_email",
            () =>
            {
                EmailAnswer answer = new EmailAnswer();
                answer.Positive = TranslationKeys.AnswerWantAdoptP;
                answer.Negative = TranslationKeys.AnswerWantAdoptN;

                List<TranslationParameter> topicParams = new List<TranslationParameter>();
                List<TranslationParameter> contentParams = new List<TranslationParameter>();
                // The same parameter instances are shared by the topic and content arrays.
                TranslationParameter animalNameParameter = new TranslationParameter(TranslationKeys.AnimalNameKey,"Azor");
                topicParams.Add(animalNameParameter);
                contentParams.Add(animalNameParameter);
                TranslationParameter t = new TranslationParameter(TranslationKeys.AnimalTypeKey, "Pies");
                topicParams.Add(t);
                contentParams.Add(t);
                SendEmailEvent e = new SendEmailEvent(TranslationKeys.AnimalHealthy);
                e.TopicParameters = topicParams.ToArray();
                e.ContentParameters = contentParams.ToArray();
                _signalBus.Fire(e);
            }
        );

        // Builds a comma list of every DifficultySetting name for the help text; each name is
        // followed by ", ", so two names A and B give "A, B, ".
        string difficultySettings = "";
        foreach (string setting in Enum.GetNames(typeof(DifficultySetting)))
        {
            difficultySettings += setting + ", ";
        }
        
        DebugCommand<DifficultySetting, float> difficulty = new DebugCommand<DifficultySetting, float>(
            "difficulty",
            "Format: difficulty <setting> <float value>. Can change difficulty of: " + difficultySettings,
            "difficulty <setting> <float value>",
            (setting, value) =>
            {
                _difficulty.OverrideMultiplier(setting, value);
            }
        );
        
        DebugCommand healAll = new DebugCommand(
            "heal_all",
            "Heals all diseuses from all animals",
            "heal_all",
            () =>
            {
                _signalBus.Fire(new HealAllDiseasesOffAllAnimalsEvent());
            }
        );
        
        DebugCommand unlockModules = new DebugCommand(
            "unlock_modules",
            "Unlocks every module",
            "unlock_modules",
            () =>
            {
                _signalBus.Fire(new ToggleModulesEvent{ID = ItemID.UNLOCK_EVERYTHING, Lock = false});
            }
        );

        DebugCommand<string> changeLanguage = new DebugCommand<string>(
            "change_language",
            "Changing current language by: change_language <Language>",
            "change_language <Language>",
            (language) =>
            {
                // The text is first checked as a language name; if that fails, it is treated as a
                // language code, converted to a name, and checked again.
                if (LocalizationManager.HasLanguage(language))
                {
                    AddToConsoleLog("Changed to language: " + language);
                    LocalizationManager.CurrentLanguage = language;
                }
                else
                {
                    language = LocalizationManager.GetLanguageFromCode(language);
                    if (LocalizationManager.HasLanguage(language))
                    {
                        AddToConsoleLog("Changed to language: " + language);
                        LocalizationManager.CurrentLanguage = language;
                    }
                    else
                    {
                        AddToConsoleLog("Language " + language + " is no supported");
                    }
                }
            }
        );

        DebugCommand allAnimalsHappy = new DebugCommand(
            "all_animals_happy",
            "Makes all animals on scene happy",
            "all_animals_happy",
            () =>
            {
                // Zenject's TryFire, unlike Fire, raises no error when the signal type has not
                // been declared.
                _signalBus.TryFire(new MakeAllAnimalsHappyEvent());
            }
        );
        DebugCommand hideUI = new DebugCommand(
            "toggle_ui",
            "Toggles main UIs on/off",
            "toggle_ui",
            () =>
            {
                ToggleUI();
            }
        );
        
        DebugCommand resetPosition = new DebugCommand(
            "reset_position",
            "Resets player position",
            "reset_position",
            () =>
            {
                _signalBus.TryFire(new ResetPlayerEvent());
            }
        );

        DebugCommand getRandomAnimal = new DebugCommand(
            "get_random_animal",
            "Animal generated",
            "get_random_animal",
            () =>
            {
                _animalsToTake.GenerateAndAdoptRandomAnimal();
            }
        );
        
        DebugCommand passAnimalToAdoption = new DebugCommand(
            "adopt_first_animal",
            "Animal gave to adoption",
            "adopt_first_animal",
            () =>
            {
                // Move animal to adoption
                AdoptedAnimalInfo animal = _myAnimals.GetAnimals()[0];
                // Registers an ad for the first owned animal and asks the database for a random
                // human for that ad; if none is returned, the command stops here.
                AdWithAnimal ad = _humansDatabase.AddAnimal(animal, 100);
                Human human = _humansDatabase.RandomHuman(ad);
                if (human == null)
                {
                    return;
                }
                
                if (animal == null)
                {
                    return;
                }
                
                AddToConsoleLog("Animal " + animal.AnimalInfo.Name + " gave to random human");
                // Perform the necessary assignments
                human.Animal = animal.AnimalInfo;
                human.AnimalsKey = animal.AnimalInfo.Key;

                // Links both sides before the human is sent on: the human holds the animal and its
                // key, and the animal records the human's key.
                animal.AnimalInfo.MatchedToHumanKey = human.Key;
                _signalBus.Fire(new PassHumanWaitingToArriveEvent {Human = human});
            }
        );
        
        DebugCommand showLanguages = new DebugCommand(
            "show_languages",
            "Prints all languages",
            "show_languages",
            () =>
            {
                // Prints each language name next to its code, as reported by the localization
                // manager.
                foreach (string lang in LocalizationManager.GetAllLanguages())
                {
                     AddToConsoleLog("- " + lang + " (" + LocalizationManager.GetLanguageCode(lang) + ")");
                }
            }
        );
        
        _commandList = new List<DebugCommandBase>
        {
            makeMeFamous,
            makeMeFamous2,
            makeMeFamous2H,
            makeMeFamous2M,
            makeMeFamousH,
            makeMeFamousM,
            hardware,
            getAllItemsID,
            spawnItemByID,
            difficulty,
            healAll,
            sendEmail,
            changeLanguage,
            showLanguages,
            passTask,
            passMission,
            unlockModules,
            allAnimalsHappy,
            hideUI,
            resetPosition,
        };
    }

    void InputHandler()
    {
        // Ctrl must be held while Y goes down this frame, so holding both keys does not repeat the
        // toggle.
        if (Keyboard.current.ctrlKey.isPressed && Keyboard.current.yKey.wasPressedThisFrame)
        {
            _graphy.SetActive(!_graphy.activeInHierarchy);
        }

        // Ctrl+Shift+U has the same effect as the toggle_ui command.
        if (Keyboard.current.ctrlKey.isPressed && Keyboard.current.shiftKey.isPressed && Keyboard.current.uKey.wasPressedThisFrame)
        {
            ToggleUI();
        }
    }

    /// <summary>
    /// Appends one line, re-renders the full history, and disables the layout group so that it
    /// rebuilds when EnableVerticalGroup turns it back on.
    /// </summary>
    void AddToConsoleLog(string message)
    {
        _consoleHistory.AppendLine(message);
        _consoleLog.text = _consoleHistory.ToString();

        // Refreshing the vertical group causes the console log to be displayed on top of the prompt
        _verticalLayoutGroup.enabled = false;

        // The coroutine starts only while this component is enabled; otherwise the layout group
        // stays off until a later call made while enabled.
        if (enabled)
        {
            StartCoroutine(EnableVerticalGroup());
        }
    }

    /// <summary>
    /// Restores the vertical group after a few frame to make it properly update in time
    /// </summary>
    public IEnumerator EnableVerticalGroup(int frameCount = 1)
    {
        // With the default of 1, one frame passes before the group is re-enabled; a value of 0 or
        // less re-enables it on the coroutine's first step.
        while (frameCount > 0)
        {
            yield return null;
            frameCount--;
        }

        _verticalLayoutGroup.enabled = true;
    }

    void ResetInputField()
    {
        // Clearing the field and activating it again lets the next command be typed without
        // clicking it.
        _consoleInput.text = "";
        _consoleInput.Select();
        _consoleInput.ActivateInputField();
    }

    /// <summary>
    /// Builds a sample adoption email with a filled-in answer, name parameters and perk parameters,
    /// and fires it on the signal bus.
    /// </summary>
    private void SendTestMail()
    {
        EmailAnswer answer = new EmailAnswer
        {
            Positive = TranslationKeys.AnswerWantAdoptP,
            Negative = TranslationKeys.AnswerWantAdoptN,
            HumanKey = "",
            HumanDomain = TranslationKeys.MailDomain1,
            HumanName = TranslationKeys.OldHumanNamePrefix + 5,
            AnswerTo = EmailAnswerTo.Adoption
        };

        List<TranslationParameter> topicParams = new List<TranslationParameter>();
        List<TranslationParameter> contentParams = new List<TranslationParameter>();
        string animalType = TranslationKeys.Dog;
        
        TranslationParameter animalTypeParameter = new TranslationParameter(TranslationKeys.AnimalTypeKey, animalType);
        topicParams.Add(animalTypeParameter);
        contentParams.Add(animalTypeParameter);

        TranslationParameter name = new TranslationParameter(TranslationKeys.AnimalNameKey,"Azor");
        topicParams.Add(name);
        contentParams.Add(name);
        
        contentParams.Add(new TranslationParameter(TranslationKeys.NameKey, TranslationKeys.OldHumanNamePrefix + 5));

        // For each visible perk slot, indices below 5 get a bullet line and the rest get an empty
        // string; for example, with MaxVisiblePerks set to 7, slots 5 and 6 are empty.
        for (int i = 0;i < TranslationKeys.MaxVisiblePerks;i++)
        {
            contentParams.Add(new TranslationParameter(TranslationKeys.PositivePerksKey + i, 
                i < 5 ? "\n- " + TranslationKeys.GetAnimalStatusKey("Positive Perk") : ""));
        }
        
        for (var i = 0; i < TranslationKeys.MaxVisiblePerks; i++) {
            contentParams.Add(new TranslationParameter(TranslationKeys.NegativePerksKey + i, 
                i < 5 ? "\n- " + TranslationKeys.GetAnimalStatusKey("Negative Perk") : ""));
        }

        SendEmailEvent e = new SendEmailEvent
        {
            NameKey = TranslationKeys.GetHumanNameKey(1,true),
            SurnameKey = TranslationKeys.GetHumanNameKey(1,true),
            Topic = TranslationKeys.GetWantAdoptMailTopic(),
            Content = TranslationKeys.ContentWantAdopt,
            Answer = answer,
            TopicParameters = topicParams.ToArray(),
            ContentParameters = contentParams.ToArray()
        };
        _signalBus.Fire(e);
    }

    private void Load()
    {

    }

    private void ToggleUI()
    {
        _uiIsOn = !_uiIsOn;
        foreach (Canvas canvas in _canvasObjects)
        {
            canvas.enabled = _uiIsOn;
        }
    }

    /// <summary>
    /// Runs through Invoke ten seconds after an error event and reopens the throttle.
    /// </summary>
    private void UnlockErrorEvent()
    {
        _blockErrorEvent = false;
    }

    /// <summary>
    /// Formats the action and caller into multi-line text and passes it to CreateLog with the
    /// default console flag.
    /// </summary>
    private void CreateLogFromPlayerActionEvent(PassActionEvent myEvent)
    {
        string log = "Player action:\n"
                   + $"Action: {myEvent.Action}\n"
                   + $"Caller: {myEvent.Caller}\n";
        
        CreateLog(log, "", LogType.Log);
    }

    /// <summary>
    /// Writes to the on-screen console only when writeOnTheConsole is true.
    /// </summary>
    public void CreateLog(string logString, string stackTrace = "", LogType type = LogType.Log, bool writeOnTheConsole = false)
    {
        if (writeOnTheConsole)
        {
            WriteOnConsole(logString, stackTrace, type);
        }
    }

    /// <summary>
    /// Reads the whole log file. FileShare.ReadWrite allows reading while another stream holds the
    /// file open for writing. Any exception yields an empty string.
    /// </summary>
    public string GetLogContent()
    {
        FileStream fileStream = null;
        try
        {
            string dirPath = Application.persistentDataPath + "/Logs";
            // Creating the directory first means a missing Logs folder does not make the open
            // fail.
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            string path = dirPath + "/" + _logName;

            fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
            return new StreamReader(fileStream).ReadToEnd();
        }
        catch (Exception)
        {
            return "";
        }
        finally
        {
            fileStream?.Close();
        }
    }

    /// <summary>
    /// Returns the log file path without checking that the file exists, and creates the Logs
    /// directory as a side effect; returns an empty string if that fails.
    /// </summary>
    public string GetLogPath()
    {
        try
        {
            string dirPath = Application.persistentDataPath + "/Logs";
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            string path = dirPath + "/" + _logName;
            return path;
        }
        catch (Exception)
        {
            return "";
        }
    }


    /// <summary>
    /// Handles only errors and exceptions; other log types are ignored. The first such message
    /// fires ErrorOccurredEvent and blocks further events for ten seconds, so three errors within
    /// two seconds raise one event. Every error and exception is still written to the console.
    /// </summary>
    private void Log(string logString, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Exception:
            case LogType.Error:
                if (!_blockErrorEvent)
                {
                    _signalBus.Fire(new ErrorOccurredEvent());
                    _blockErrorEvent = true;
                    Invoke(nameof(UnlockErrorEvent), 10f);
                }
                WriteOnConsole(logString, stackTrace, type);
                break;
        }
    }

    private void WriteOnConsole(string logString, string stackTrace, LogType type)
    {
        // The message and the stack trace are each cut to their first 400 characters.
        int cutLength = 400;
        string messageColor = GetMessageColor(type);
        
        logString = logString.Length > cutLength ? logString.Substring(0, cutLength) : logString;
        // Writes two lines: the message after a marker, then the stack trace, both wrapped in the
        // colour tag for the log type; an empty trace still adds an empty line.
        AddToConsoleLog("<color=#0091FF>></color> " + $"<color=#{messageColor}>{logString}</color>");
        
        stackTrace = stackTrace.Length > cutLength ? stackTrace.Substring(0, cutLength) : stackTrace;
        AddToConsoleLog("<color=#" + messageColor + ">" + stackTrace + "</color>");
    }
    
    /// <summary>
    /// Appends a message and stack-trace entry to the log file, cutting only the message to 400
    /// characters; exceptions raised inside the try block are ignored.
    /// </summary>
    private void WriteLogToFile(string logString, string stackTrace, LogType type)
    {
        int cutLength = 400;
        logString = logString.Length > cutLength ? logString.Substring(0, cutLength) : logString;
        
        FileStream fileStream = null;
        StreamWriter streamWriter = null;
        try
        {
            string dirPath = Application.persistentDataPath + "/Logs";
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            string path = dirPath + "/" + _logName;

            // FileMode.Append creates the file if it is missing and writes at its end.
            fileStream = new FileStream(path, FileMode.Append);
            streamWriter = new StreamWriter(fileStream);
            streamWriter.WriteLine("Message: " + logString + "\nStack Trace: " + stackTrace + "\n");
            streamWriter.Close();
        }
        catch (Exception)
        {
        }
        finally
        {
            fileStream?.Close();
        }
    }

    /// <summary>
    /// Maps each log type to a hex colour for TextMeshPro rich text; any other type falls back to
    /// the final default value.
    /// </summary>
    private static string GetMessageColor(LogType type)
    {
        switch (type)
        {
            case LogType.Error:
                return "FF5A5D";
            case LogType.Assert:
                return "43DE1F";
            case LogType.Warning:
                return "E1EA2E";
            case LogType.Log:
                return "FFFFFF";
            case LogType.Exception:
                return "FF000D";
        }

        return "AEAEAE";
    }
}
