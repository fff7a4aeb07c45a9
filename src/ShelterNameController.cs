/*
 * Holds the shelter's name, which can come from four sources: a save file on FirstLoadGameEvent,
 * an UpdateShelterNameEvent, a PlayerPrefs entry read on the first frames, or a localized default.
 * Every change goes through ChangeName, which ignores empty names and fires
 * ShelterNameUpdatedEvent. As a result, once a name is set it never becomes empty, and listeners
 * are told of each accepted change.
 */
using Zenject;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Zarządza nazwą schroniska
/// </summary>
public class ShelterNameController : MonoBehaviour
{
    public string AnimalShelterName { get; private set; } = "";
    private string _nameKey = "ShelterName";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SaveLoadGameManager _saveLoadManager;

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<FirstLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<UpdateShelterNameEvent>(ReciveEvent);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<UpdateShelterNameEvent>(ReciveEvent);
    }

    /// <summary>
    /// Przy inicjalizacji sprawdza czy gracze nie ma zapisanej nazwy w playerprefs
    /// </summary>
    private void Start()
    {
        // Invoke defers CheckForName instead of calling it now. Any name already set by then wins,
        // because CheckForName returns early when the name is non-empty.
        Invoke("CheckForName", 0);
    }

    private void CheckForName()
    {
        if(!string.IsNullOrEmpty(this.AnimalShelterName))
        {
            return;
        }

        // With no stored key, the localized default name is used.
        if (!PlayerPrefs.HasKey(_nameKey))
        {
            ChangeName(LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName));
            return;
        }

        ChangeName(PlayerPrefs.GetString(_nameKey));

        // An empty stored string is ignored by ChangeName, so the name would stay empty without
        // this fallback to the default.
        if (string.IsNullOrEmpty(this.AnimalShelterName))
        {
            ChangeName(LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName));
        }

        // The key is emptied after reading. On a later run, HasKey stays true but the empty value
        // is rejected, so the default name is used instead.
        PlayerPrefs.SetString(_nameKey, "");
    }

    /// <summary>
    /// Zapisuje nazwę do pliku save
    /// </summary>
    private void SaveGame()
    {
        // The save container is created on demand so the name can always be written.
        if (_saveLoadManager.SaveData.AnimalShelterNameSave == null)
        {
            _saveLoadManager.SaveData.AnimalShelterNameSave = new AnimalShelterName();
        }

        _saveLoadManager.SaveData.AnimalShelterNameSave.Name = this.AnimalShelterName;
    }

    /// <summary>
    /// Wczytuje nazwę z pliku save
    /// </summary>
    private void LoadGame()
    {
        // A save without name data falls back to the localized default.
        if (_saveLoadManager.SaveData.AnimalShelterNameSave == null)
        {
            ChangeName(LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName));
            return;
        }

        ChangeName(_saveLoadManager.SaveData.AnimalShelterNameSave.Name);

        if (string.IsNullOrEmpty(this.AnimalShelterName))
        {
            ChangeName(LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName));
        }
    }

    private void ReciveEvent(UpdateShelterNameEvent myEvent)
    {
        ChangeName(myEvent.Name);
    }

    private void ChangeName(string name)
    {
        // Empty names are dropped without firing an event, so the current name and its listeners
        // are left as they were.
        if(string.IsNullOrEmpty(name))
        {
            return;
        }

        this.AnimalShelterName = name;
        // TryFire does not throw when no handler is declared for the signal.
        _signalBus.TryFire(new ShelterNameUpdatedEvent(this.AnimalShelterName));
    }
}
