/*
 * Shows the details of one human in an app window: portrait, name, description, wanted animal, and
 * trait panels spawned under three parents, plus remove and visitation buttons. OpenHumanInfo is
 * the entry point. It stores the human in _human, which the button handlers, the localization
 * callback and the signal handlers all read later. Visitation and removal go through confirmation
 * notifications fired on the signal bus, and their callbacks charge funds, start the visitation
 * timer or delete the human. Condition traits stay hidden behind a question mark until the human's
 * visitation has been performed, and the panels are rebuilt when that happens.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HumanMoreInfoPanel : MonoBehaviour
{
    [Inject] private readonly HumanPortraitsDatabase _portraits = null;
    [Inject] private readonly HumansDatabase _humans = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly AdoptionMatchSystem _adoptionMatchSystem = null;
    [Inject] private readonly GameplaySettings _gamePlaySetting = null;
    [Inject] private readonly FundsManager _fundsManager = null;
    [Inject] private readonly DiContainer _diContainer = null;

    [SerializeField] private AppWindow _app = null;

    [SerializeField] private Image _icon = null;
    [SerializeField] private Sprite _questionMark = null;
    [SerializeField] private TextMeshProUGUI _name = null;
    [SerializeField] private TextMeshProUGUI _description = null;

    [SerializeField] private Localize _wantAnimal = null;
    [SerializeField] private LocalizationParamsManager _wantAnimalParams = null;

    [SerializeField] private Button _remove = null;
    [SerializeField] private Button _visitation = null;
    [SerializeField] private TextMeshProUGUI _visitationText = null;

    [SerializeField] private Image _scrollBackground = null;

    [SerializeField] private TraitSummaryPanel _panelPrefab = null;
    [SerializeField] private Transform _desiredPerksPanelParent = null;
    [SerializeField] private Transform _undesiredPerksPanelParent = null;
    [SerializeField] private Transform _conditionPanelParent = null;

    /// <summary>
    /// When set, answering a notification or finishing a removal or visitation restores
    /// Time.timeScale to 1; otherwise the time scale is left alone.
    /// </summary>
    [SerializeField] private bool _unpauseAfterNotifications = false;
        
    /// <summary>
    /// The human currently shown, or null while the panel is closed; it is kept so that OnEnable,
    /// language changes and signals can redraw the same human.
    /// </summary>
    private Human _human = null;
    /// <summary>
    /// Holds every trait panel spawned under all three parents, so a single pass can destroy them
    /// before the next rebuild.
    /// </summary>
    private List<TraitSummaryPanel> _perksPanels = new List<TraitSummaryPanel>();
    /// <summary>
    /// Label for the idle visitation button until Translate replaces it with the localized text
    /// that includes the cost.
    /// </summary>
    private string _translatedPerformVisitation = "Visitate";

    private void Awake()
    {
        CustomAssert(_app);
        CustomAssert(_icon);
        CustomAssert(_name);
        CustomAssert(_wantAnimal);
        CustomAssert(_wantAnimalParams);
    }

    private void CustomAssert(object param)
    {
    }

    private void Start()
    {
        // Subscribed in Start and removed only in OnDestroy, so language changes also redraw texts
        // while the object is disabled; the parameterless Translate then uses the stored human.
        LocalizationManager.OnLocalizeEvent += Translate;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= Translate;
    }

    private void OnEnable()
    {        
        // Opening the stored human again rebuilds the texts, panels and button, which may have
        // changed while the panel was disabled.
        if (_human != null)
            OpenHumanInfo(_human);
        
        _signalBus.Subscribe<RefreshVisitationButtonEvent>(RefreshVisitationButton);
        _signalBus.Subscribe<VisitationPerformedEvent>(VisitationPerformed);
        _signalBus.Subscribe<HumanRemovedEvent>(Refresh);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshVisitationButtonEvent>(RefreshVisitationButton);
        _signalBus.Unsubscribe<VisitationPerformedEvent>(VisitationPerformed);
        _signalBus.Unsubscribe<HumanRemovedEvent>(Refresh);
    }

    private void Refresh()
    {
        // Runs on HumanRemovedEvent; if the stored human is null, OpenHumanInfo closes the panel.
        OpenHumanInfo(_human);
    }

    public void OpenHumanInfo(Human human)
    {
        // A null human closes the panel rather than showing empty fields.
        if (human == null)
        {
            CloseInfo();
            return;
        }
        _human = human;
        // Removal is blocked while the human is already adopting an animal.
        _remove.interactable = !human.IsAlreadyAdoptingAnimal();
        _adoptionMatchSystem.SetHuman(human);
        _app.Show();
        _icon.sprite = _portraits.GetPortrait(human.PortraitID, human.IsMen);
        _scrollBackground.gameObject.SetActive(true);

        // Old panels are destroyed before new ones are spawned, so the traits of a previously
        // shown human don't remain.
        Translate(human);
        RemovePerksPanels();
        GeneratePerksPanels(human);

        RefreshVisitationButton();
    }

    private void GeneratePerksPanels(Human human)
    {
        // Desired traits, undesired traits and conditions each get one panel per entry, under
        // their own parent.
        for (int i = 0; i < human.PositivePerks.Count; i++)
        {
            TraitSummaryPanel panel = _diContainer.InstantiatePrefab(_panelPrefab, _desiredPerksPanelParent).GetComponent<TraitSummaryPanel>();
            panel.Initialize(human.PositivePerks[i]);

            _perksPanels.Add(panel);
        }

        for (int i = 0; i < human.NegativePerks.Count; i++)
        {
            TraitSummaryPanel panel = _diContainer.InstantiatePrefab(_panelPrefab, _undesiredPerksPanelParent).GetComponent<TraitSummaryPanel>();
            panel.Initialize(human.NegativePerks[i]);

            _perksPanels.Add(panel);
        }

        for (int i = 0; i < human.Condition.Count; i++)
        {
            TraitSummaryPanel panel = _diContainer.InstantiatePrefab(_panelPrefab, _conditionPanelParent).GetComponent<TraitSummaryPanel>();
            // Before a visitation the condition's real value is withheld; the panel gets a prompt
            // key and the question mark sprite instead.
            if (human.VizitationPerformed)
                panel.InitializeCondition(human.Condition[i], TraitMatchState.Neutral);
            else
                panel.InitializeCondition(TranslationKeys.PerformVisitationToDiscover, _questionMark);

            _perksPanels.Add(panel);
        }
    }

    public void PerformVisitationButton()
    {
        // A non-negative VisitationTimer means a visitation is already running, since
        // PerformVisitation starts it at 0. The button therefore does nothing then, and nothing
        // once the visitation is done.
        if (_human == null || _human.VizitationPerformed || _human.VisitationTimer >= 0)
            return;

        // If the visit can't be paid for, a notice shows the current funds; its single answer only
        // unpauses, when that is enabled.
        if (_fundsManager.AbleToPay(_gamePlaySetting.VisitationCost) == false)
        {
            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.CannotAffordTitle,
                NotificationKey = TranslationKeys.CannotAffordContent,
                PositiveAction = CheckIfShouldUnpause,
                PositiveAnswerOnly = true,
                NotificationTranslationParameters = new TranslationParameter[]
                {
                    new TranslationParameter(TranslationKeys.AmountKey, _fundsManager.AvailableFunds.ToString())
                }
            });
            return;
        }

        // Confirmation dialog: accepting calls PerformVisitation, and declining only unpauses.
        _signalBus.Fire(new CreateNotificationEvent()
        {
            PositiveAction = PerformVisitation,
            NegativeAction = CheckIfShouldUnpause,
            TitleKey = TranslationKeys.VisitationTitle,
            NotificationKey = TranslationKeys.AskForVisitation,
            NotificationTranslationParameters = new TranslationParameter[]
            {
                new TranslationParameter(TranslationKeys.VisitationCost, _gamePlaySetting.VisitationCost.ToString())
            }
        });
    }

    public void PerformVisitation()
    {
        // The checks are repeated because this runs later, from the notification callback, when
        // the human or the timer may have changed.
        if (_human == null || _human.VizitationPerformed || _human.VisitationTimer >= 0)
            return;

        _fundsManager.Buy(_gamePlaySetting.VisitationCost);
        // Setting the timer to 0 starts the visitation; RefreshVisitationButton then disables the
        // button and shows a countdown.
        _human.VisitationTimer = 0;
        CheckIfShouldUnpause();
    }

    private void CheckIfShouldUnpause()
    {
        if (!_unpauseAfterNotifications)
            return;
        Time.timeScale = 1;
    }

    private void RemovePerksPanels()
    {
        // Destroy takes effect at the end of the frame, but clearing the list at once lets a
        // rebuild in the same call start from an empty list.
        for (int i = 0; i < _perksPanels.Count; i++)
            Destroy(_perksPanels[i].gameObject);

        _perksPanels.Clear();
    }

    private void Translate()
    {
        // Parameterless overload for LocalizationManager.OnLocalizeEvent; it does nothing when no
        // human is shown.
        Translate(_human);
    }

    private void Translate(Human human)
    {
        if (human == null)
            return;

        TranslationParameter[] param = new TranslationParameter[]
        {
            new TranslationParameter(TranslationKeys.AmountKey, _gamePlaySetting.VisitationCost)
        };
        // Only cached here; the button text picks it up on the next RefreshVisitationButton.
        _translatedPerformVisitation = TranslationKeys.Translate(TranslationKeys.Visitation, param);

        _name.text = TranslationKeys.GetHumanFullNameTranslation(human);

        // The animal type parameter is set for both terms. The animal name parameter is set only
        // when the human already has an animal, and that case switches to the term that names it.
        _wantAnimalParams.SetParameterValue(TranslationKeys.AnimalTypeKey, TranslationKeys.Translate(TranslationKeys.GetAnimalTypeTranslation(human.AnimalType)));        
        if (human.Animal == null)
        {
            _wantAnimal.SetTerm(TranslationKeys.RegardingAnimal);            
        }
        else
        {
            _wantAnimalParams.SetParameterValue(TranslationKeys.AnimalNameKey, human.Animal.Name);
            _wantAnimal.SetTerm(TranslationKeys.RegardingAnimalName);
        }

        TranslateDescription(human);
    }

    public void CloseInfo()
    {
        // Clearing the human first makes Translate, RefreshVisitationButton and
        // VisitationPerformed skip this panel afterwards.
        _human = null;
        _adoptionMatchSystem.SetHuman(null);
        RemovePerksPanels();
        _scrollBackground.gameObject.SetActive(false);
        _app.Hide();
    }

    public void TryToRemoveHuman()
    {
        if (_human == null)
            return;
        TryToRemoveHuman(_human);
    }

    public void TryToRemoveHuman(Human human)
    {
        if (human == null)
            return;

        // Name and surname are translated separately and passed as parameters to the title scheme.
        TranslationParameter[] parameters = new TranslationParameter[]
        {
            new TranslationParameter(TranslationKeys.NameKey, TranslationKeys.Translate(TranslationKeys.GetHumanNameKey(human))),
            new TranslationParameter(TranslationKeys.SurnameKey, TranslationKeys.Translate(TranslationKeys.GetHumanSurnameKey(human)))
        };

        // The lambda captures this human, so accepting removes the one asked about even if the
        // panel shows someone else by then.
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.HumanNameScheme,
            TitleTranslationParameters = parameters,
            NotificationKey = TranslationKeys.AskForDeletingHuman,
            PositiveAction = () => RemoveHuman(human),
            NegativeAction = CheckIfShouldUnpause
        });

    }

    public void RemoveHuman(Human human)
    {
        if (human == null)
            return;

        // Reports the removal as a declined adoption before the human is taken out of the
        // database.
        _signalBus.Fire(new PassActionEvent(){Action = PlayerAction.DeclineAdoption});
        _humans.RemoveHuman(human);
        _human = null;
        CloseInfo();
        CheckIfShouldUnpause();
    }

    public void RefreshVisitationButton()
    {
        RefreshVisitationButton(_human);
    }

    public void RefreshVisitationButton(Human human)
    {
        // Runs from a signal and from OpenHumanInfo; it is skipped while the panel is disabled.
        if (!isActiveAndEnabled)
            return;

        if (human == null)
            return;

        if (human.VizitationPerformed)
        {
            _visitation.gameObject.SetActive(false);
        }
        else
        {
            // Counts whole seconds left. For example, VisitationTime 30 and a timer of 12.7 give
            // 30 - 12 = 18, shown as "00:18".
            float remainingTime = _gamePlaySetting.VisitationTime - (int)human.VisitationTimer;
            _visitation.gameObject.SetActive(true);
            // A negative timer means no visitation yet, so the button is clickable and shows the
            // cost label; otherwise it shows the countdown.
            _visitation.interactable = human.VisitationTimer < 0;
            _visitationText.text = human.VisitationTimer < 0 ? _translatedPerformVisitation : string.Format("00:{0:00}", remainingTime);
        }
    }

    public void VisitationPerformed(VisitationPerformedEvent myEvent)
    {
        if (!isActiveAndEnabled)
            return;

        // Only the human currently shown is redrawn.
        if (_human != myEvent.Human)
            return;

        // Rebuilding lets the condition panels show their real values once VizitationPerformed is
        // set.
        RemovePerksPanels();
        GeneratePerksPanels(myEvent.Human);
        RefreshVisitationButton();
    }

    private void TranslateDescription(Human human)
    {
        if (human == null)
            return;

        // A null parameter list gives an empty array, so the description is translated with no
        // parameters.
        TranslationParameter[] parameters = new TranslationParameter[human.DescriptionParameters == null ? 0 : human.DescriptionParameters.Length];
        if (parameters == null)
            return;

        for (int i = 0; i < parameters.Length; i++)
        {
            // The name key gets the human's full translated name; every other parameter is copied
            // from the human's list.
            if (human.DescriptionParameters[i].Key == TranslationKeys.NameKey)
                parameters[i] = new TranslationParameter(human.DescriptionParameters[i].Key, TranslationKeys.GetHumanFullNameTranslation(human));
            else
                parameters[i] = new TranslationParameter(human.DescriptionParameters[i]);
        }

        // This is a separate loop because each TranslateValue call receives the whole array, which
        // is complete only after the first loop.
        for (int i = 0; i < parameters.Length; i++)
            parameters[i].TranslateValue(parameters);

        _description.text = TranslationKeys.Translate(human.Description, parameters);
    }
}
