/*
 * Shows one person as a selectable card: their portrait, their localized name, the animal they
 * want, and whether they have already been promised an animal. SetHuman fills every element from
 * the given Human and stores it in the Human property. The parameterless Translate hook re-runs
 * localization on that stored Human whenever the language changes. The card's buttons forward to
 * the injected more-info panel, which does the actual opening and removing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using I2.Loc;

[RequireComponent(typeof(Toggle)), RequireComponent(typeof(AudioSource))]
public class HumanPanel : MonoBehaviour
{
    [Inject] private readonly HumanPortraitsDatabase _portraits = default;
    [Inject] private readonly HumanMoreInfoPanel _moreInfoPanel = default;
    [Inject] private readonly AnimalsFiles _animalFiles = default;

    [SerializeField] private GameObject _animalPromised = default;
    [SerializeField] private Button _remove = default;
    [SerializeField] private Image _animalIconType = default;
    [SerializeField] private Image _icon = default;
    [SerializeField] private TextMeshProUGUI _name = default;
    [SerializeField] private TextMeshProUGUI _wantAnimal = default;
    [SerializeField] private Image _animalIconBackground = default;

    public Human Human { get; private set; }

    private void Awake()
    {
        
    }

    private void Start()
    {
        LocalizationManager.OnLocalizeEvent += Translate;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= Translate;
    }

    /// <summary>
    /// Rejects null and logs an error, leaving the card unchanged. Otherwise the remove button and
    /// the promised marker are set as exact opposites. When IsAlreadyAdoptingAnimal() is true, the
    /// marker shows and the remove button hides.
    /// </summary>
    public void SetHuman(Human human)
    {
        if(human == null)
        {
            Debug.LogError("Cant set null to human");
            return;
        }
        Human = human;
        _icon.sprite = _portraits.GetPortrait(human.PortraitID, human.IsMen);
        _remove.gameObject.SetActive(!human.IsAlreadyAdoptingAnimal());
        _animalPromised.SetActive(human.IsAlreadyAdoptingAnimal());
        Translate(human);
        HandleIcon(human);
    }

    /// <summary>
    /// Subscribed to LocalizationManager.OnLocalizeEvent in Start, so a language change rewrites
    /// the texts for the stored Human. Before SetHuman runs, Human is null and the overload below
    /// does nothing.
    /// </summary>
    private void Translate()
    {
        Translate(Human);
    }

    private void Translate(Human human)
    {
        if(human == null)
        {
            return;
        }
        _name.text = TranslationKeys.GetHumanFullNameTranslation(human.NameID, human.SurnameID, human.IsMen);
        // A person with no specific animal gets an empty wanted-animal line rather than a stale
        // name.
        if(human.Animal == null)
        {
            _wantAnimal.text = "";
            return;
        }
        _wantAnimal.text = TranslationKeys.GetAnimalName(human.Animal);
    }

    private void HandleIcon(Human human)
    {
        if(human == null)
        {
            return;
        }
        // With no specific animal, the generic icon for AnimalType is shown and the background is
        // hidden. With a specific animal, that animal's icon is drawn over the type's background.
        // If the needed icon is missing, the method logs and returns, so the previous sprites stay
        // on screen.
        if(human.Animal == null)
        {
            var sprite = _animalFiles.GetAnimalIcon(human.AnimalType);
            if(sprite == null)
            {
                Debug.LogError($"Animal's icon of type {human.AnimalType} in {typeof(AnimalsFiles)} is null");
                return;
            }
            _animalIconType.sprite = sprite;
            _animalIconBackground.gameObject.SetActive(false);
        }
        else
        {
            var sprite = _animalFiles.GetAnimalIconBackground(human.AnimalType);
            var sprite2 = _animalFiles.GetAnimalIcon(human.Animal);
            if(sprite2 == null)
            {
                Debug.LogError($"Animal's icon of id {human.Animal.IconID} of animal type {human.Animal} in {typeof(AnimalsFiles)} is null");
                return;
            }
            _animalIconType.sprite = sprite2;
            _animalIconBackground.gameObject.SetActive(true);
            _animalIconBackground.sprite = sprite;
        }
    }

    public void MoreInfoClick()
    {
        if (_moreInfoPanel == null)
        {
            Debug.LogError("There is no MoreInfoPanel manager injected");
            return;
        }

        // The panel is activated before OpenHumanInfo is called, so it is already live when it
        // receives the person.
        _moreInfoPanel.gameObject.SetActive(true);
        _moreInfoPanel.OpenHumanInfo(Human);
    }

    public void RemoveHuman()
    {
        _moreInfoPanel.TryToRemoveHuman(Human);
    }

    public void ToggleInteractivenes(bool enable)
    {
        // RequireComponent(typeof(Toggle)) on the class guarantees this GetComponent finds a
        // Toggle.
        GetComponent<Toggle>().interactable = enable;
    }
}
