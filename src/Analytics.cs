/*
 * Turns gameplay signals into custom analytics events. Each AnalyticsEvent subclass fixes an event
 * name, and sometimes one parameter, in its constructor. The MonoBehaviour listeners build these
 * events and hand them to the injected AnalyticsManager. Listeners subscribe to SignalBus signals
 * in OnEnable and unsubscribe in OnDisable. Several also send a summary in OnDisable, such as
 * per-session counts, session time or languages. Per-action events are sent with sendInstantly
 * false, while the last summary call leaves it at its default of true, so the manager flushes
 * everything queued by then.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Payload read by AnalyticsManager.SendEvent: EventName becomes the custom event name and each
/// entry in Parameters becomes one name/value pair. Subclasses set both in their constructors, and
/// events without parameters send an empty dictionary.
/// </summary>
public class AnalyticsEvent
{
    public string EventName = "";
    public List<AnalyticsParameter> Parameters = new List<AnalyticsParameter>();
}

public class AnalyticsTestEvent : AnalyticsEvent
{
    public AnalyticsTestEvent(AnalyticsTestParameter testParameter)
    {
        EventName = "testEvent";
        Parameters.Add(testParameter);
    }
}

public class AnalyticsSessionTimeEvent : AnalyticsEvent
{
    public AnalyticsSessionTimeEvent(AnalyticsSessionTimeParameter timeParameter)
    {
        EventName = "sessionTime";
        Parameters.Add(timeParameter);
    }
}

public class AnalyticsSystemLanguageEvent : AnalyticsEvent
{
    public AnalyticsSystemLanguageEvent(AnalyticsSystemLanguageParameter systemParameter)
    {
        EventName = "languageSystem";
        Parameters.Add(systemParameter);
    }
}

public class AnalyticsInGameLanguageEvent : AnalyticsEvent
{
    public AnalyticsInGameLanguageEvent(AnalyticsInGameLanguageParameter inGameParameter)
    {
        EventName = "languageInGame";
        Parameters.Add(inGameParameter);
    }
}

public class AnalyticsCareerLvUpEvent : AnalyticsEvent
{
    public AnalyticsCareerLvUpEvent(int level)
    {
        // The level is shifted by one when building the name, so a ReputationLevelUpEvent with
        // Level 2 produces the event CareerLv3.
        EventName = "CareerLv" + (level + 1);
    }
}

public class AnalyticsEnteredBuildModeEvent : AnalyticsEvent
{
    public AnalyticsEnteredBuildModeEvent()
    {
        EventName = "enteredBuildMode";
    }
}

public class AnalyticsPetAdoptedEvent : AnalyticsEvent
{
    public AnalyticsPetAdoptedEvent()
    {
        EventName = "petAdopted";
    }
}

public class AnalyticsPetsAdoptedSessionEvent : AnalyticsEvent
{
    public AnalyticsPetsAdoptedSessionEvent(AnalyticsPetsAdoptedNumberParameter numberOfPets)
    {
        EventName = "petsAdoptedSession";
        Parameters.Add(numberOfPets);
    }
}

public class AnalyticsPetTakenInEvent : AnalyticsEvent
{
    public AnalyticsPetTakenInEvent()
    {
        EventName = "petTakenIn";
    }
}

/// <summary>
/// Counts adoptions and take-ins per species while enabled, sends events for each one, and reports
/// the session totals when disabled.
/// </summary>
public class AnalyticsAdoption : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    [Inject]
    private readonly SignalBus _signalBus;

    /// <summary>
    /// These counters belong to this component instance and are not reset in OnDisable, so a
    /// disable followed by a re-enable keeps adding to the same totals.
    /// </summary>
    private int _dogsAdoptions;
    private int _catsAdoptions;
    private int _dogsTakenIn;
    private int _catsTakenIn;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(ProcessAdoptionEvent);
        _signalBus.Subscribe<PassAnimalToTakeInEvent>(ProcessTakeInEvent);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(ProcessAdoptionEvent);
        _signalBus.Unsubscribe<PassAnimalToTakeInEvent>(ProcessTakeInEvent);
        
        // The summary goes out whenever the component is disabled, which Unity also does before
        // destroying the object.
        SendSessionAnalytics();
    }

    private void ProcessAdoptionEvent(PassActionEvent adoption)
    {
        if (adoption == null)
            return;
        
        // Only the two drive-away actions count as adoptions; every other PlayerAction on the
        // shared PassActionEvent signal is ignored here.
        if (adoption.Action != PlayerAction.VehicleStartDrivingAwayWithDog 
            && adoption.Action != PlayerAction.VehicleStartDrivingAwayWithCat)
            return;
        
        if (adoption.Action == PlayerAction.VehicleStartDrivingAwayWithDog)
        {
            _dogsAdoptions++;

            AnalyticsDogAdoptedEvent adoptedDog = new AnalyticsDogAdoptedEvent();
            _analytics.SendEvent(adoptedDog, false);
        }
        
        if (adoption.Action == PlayerAction.VehicleStartDrivingAwayWithCat)
        {
            _catsAdoptions++;
            
            AnalyticsCatAdoptedEvent adoptedCat = new AnalyticsCatAdoptedEvent();
            _analytics.SendEvent(adoptedCat, false);
        }

        // Reached for both species, so every adoption sends two events: the species-specific one
        // and the generic petAdopted.
        AnalyticsPetAdoptedEvent petAdopted = new AnalyticsPetAdoptedEvent();
        _analytics.SendEvent(petAdopted, false);
    }

    private void ProcessTakeInEvent(PassAnimalToTakeInEvent takeIn)
    {
        if (takeIn == null)
            return;
        
        if (takeIn.AnimalToTake == null)
            return;

        // Animal types are held as strings, so they are compared against the enum member names. A
        // type other than Dog or Cat increments no counter but still falls through to the generic
        // petTakenIn event.
        if (takeIn.AnimalToTake.Type == AnimalType.Dog.ToString())
        {
            _dogsTakenIn++;

            AnalyticsDogTakenInEvent takenDog = new AnalyticsDogTakenInEvent();
            _analytics.SendEvent(takenDog, false);
        }

        if (takeIn.AnimalToTake.Type == AnimalType.Cat.ToString())
        {
            _catsTakenIn++;
            
            AnalyticsCatTakenInEvent takenCat = new AnalyticsCatTakenInEvent();
            _analytics.SendEvent(takenCat, false);
        }

        AnalyticsPetTakenInEvent petTakenIn = new AnalyticsPetTakenInEvent();
        _analytics.SendEvent(petTakenIn, false);
    }

    private void SendSessionAnalytics()
    {
        // Totals combine both species: for example, 2 dogs and 3 cats adopted give a
        // petsAdoptedSession value of 5.
        var adoptedPets = new AnalyticsPetsAdoptedSessionEvent
            (new AnalyticsPetsAdoptedNumberParameter(_catsAdoptions + _dogsAdoptions));
        var takenInPets = new AnalyticsPetsTakenInSessionEvent
            (new AnalyticsPetsTakenInNumberParameter(_catsTakenIn + _dogsTakenIn));
        
        _analytics.SendEvent(adoptedPets, false);
        // The first event is only queued; this call uses the default sendInstantly of true, so the
        // flush delivers both session events together.
        _analytics.SendEvent(takenInPets);
    }
}

/// <summary>
/// Sends one parameterless event each time the player enters build mode.
/// </summary>
public class AnalyticsBuildMode : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    [Inject]
    private readonly SignalBus _signalBus;
    
    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(SendAnalytics);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(SendAnalytics);
    }

    private void SendAnalytics(PassActionEvent buildModeEvent)
    {
        if (buildModeEvent == null)
            return;
        
        if (buildModeEvent.Action != PlayerAction.EnterBuildMode)
            return;
        
        AnalyticsEnteredBuildModeEvent enteredBuildModeEvent = new AnalyticsEnteredBuildModeEvent();
        _analytics.SendEvent(enteredBuildModeEvent, false);
    }
}

public class AnalyticsCareerLvUps : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    [Inject]
    private readonly SignalBus _signalBus;
    
    [Inject]
    private readonly ReputationManager _reputationManager;
    
    private void OnEnable()
    {
        _signalBus.Subscribe<ReputationLevelUpEvent>(SendAnalytics);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ReputationLevelUpEvent>(SendAnalytics);
    }

    private void SendAnalytics(ReputationLevelUpEvent levelUpEvent)
    {
        // No career level event is sent while the reputation manager has MaxReputationEnabled set.
        if (_reputationManager.MaxReputationEnabled)
            return;
        
        AnalyticsCareerLvUpEvent careerLvUpEvent = new AnalyticsCareerLvUpEvent(levelUpEvent.Level);
        _analytics.SendEvent(careerLvUpEvent, false);
    }
}

/// <summary>
/// Reports the operating system language and the language selected through I2 Localization once,
/// when the component is disabled.
/// </summary>
public class AnalyticsLanguages : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    private void OnDisable()
    {
        SendAnalytics();
    }
    
    private void SendAnalytics()
    {
        var inGameParameter = new AnalyticsInGameLanguageParameter(I2.Loc.LocalizationManager.CurrentLanguage);
        
        // The system language is sent as the name of Unity's SystemLanguage enum value, and the
        // in-game language as the string LocalizationManager.CurrentLanguage returns.
        var systemLanguageEvent = new AnalyticsSystemLanguageEvent
            (new AnalyticsSystemLanguageParameter(Application.systemLanguage.ToString()));
        var inGameLanguageEvent = new AnalyticsInGameLanguageEvent(inGameParameter);

        _analytics.SendEvent(systemLanguageEvent, false);
        // The system language event is queued first, then flushed together with this one by the
        // default sendInstantly.
        _analytics.SendEvent(inGameLanguageEvent);
    }
}

/// <summary>
/// Maps play-related PlayerActions to one parameterless event each. Each branch returns after
/// sending, so an action sends at most one event.
/// </summary>
public class AnalyticsPlayWithPets : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    [Inject]
    private readonly SignalBus _signalBus;
    
    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(SendAnalytics);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(SendAnalytics);
    }

    private void SendAnalytics(PassActionEvent actionEvent)
    {
        if (actionEvent == null)
            return;

        if (actionEvent.Action == PlayerAction.PetAnimal)
        {
            AnalyticsPlayPetEvent playPetEvent = new AnalyticsPlayPetEvent();
            _analytics.SendEvent(playPetEvent, false);
            return;
        }
        
        if (actionEvent.Action == PlayerAction.PlayedWithCatUsingLaser)
        {
            AnalyticsPlayWithLaserEvent playWithLaserEvent = new AnalyticsPlayWithLaserEvent();
            _analytics.SendEvent(playWithLaserEvent, false);
            return;
        }
        
        if (actionEvent.Action == PlayerAction.SnackGiven)
        {
            AnalyticsPlayGiveSnackEvent giveSnackEvent = new AnalyticsPlayGiveSnackEvent();
            _analytics.SendEvent(giveSnackEvent, false);
            return;
        }
        
        if (actionEvent.Action == PlayerAction.ThrowBall)
        {
            AnalyticsPlayThrowBallEvent throwBallEvent = new AnalyticsPlayThrowBallEvent();
            _analytics.SendEvent(throwBallEvent, false);
            return;
        }

        // This is the last branch, so no return is needed; actions outside these five send
        // nothing.
        if (actionEvent.Action == PlayerAction.TakeAPhoto)
        {
            AnalyticsPlayTakeAPhotoEvent takeAPhotoEvent = new AnalyticsPlayTakeAPhotoEvent();
            _analytics.SendEvent(takeAPhotoEvent, false);
        }
    }
}

public class AnalyticsSessionTime : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;

    private void OnDisable()
    {
        SendAnalytics();
    }
    
    private void SendAnalytics()
    {
        // Time.realtimeSinceStartup counts seconds since the application started, not since this
        // component was enabled, and ignores Time.timeScale.
        var sessionTimeEvent = 
            new AnalyticsSessionTimeEvent(new AnalyticsSessionTimeParameter(Time.realtimeSinceStartup));

        // Sent with a flush, since this runs as the component is being disabled.
        _analytics.SendEvent(sessionTimeEvent);
    }
}

public class AnalyticsTestVersionStart : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    private void Start()
    {
        // Called from Start. AnalyticsManager drops every event until its asynchronous
        // initialization has finished, so this arrives only if that has completed first.
        SendAnalytics();
    }
    
    private void SendAnalytics()
    {
        var testStartEvent = new AnalyticsTestGameStartEvent();
        _analytics.SendEvent(testStartEvent, false);
    }
}

/// <summary>
/// Counts washing-station uses while enabled and reports the session total when disabled.
/// </summary>
public class AnalyticsWashingStation : MonoBehaviour
{
    [Inject]
    private readonly AnalyticsManager _analytics;
    
    [Inject]
    private readonly SignalBus _signalBus;

    private int _washingStationUsagesSession;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(SendAnalytics);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(SendAnalytics);
        SendSessionAnalytics();
    }

    private void SendAnalytics(PassActionEvent usedWashingStation)
    {
        if (usedWashingStation == null)
            return;
        
        // Each AnimalInWashingModule action counts once and sends one queued event.
        if (usedWashingStation.Action != PlayerAction.AnimalInWashingModule)
            return;
                
        _washingStationUsagesSession++;
                
        AnalyticsPutPetInWashingStationEvent putPetInWashingStationEvent = 
            new AnalyticsPutPetInWashingStationEvent();
        _analytics.SendEvent(putPetInWashingStationEvent, false);
    }

    private void SendSessionAnalytics()
    {
        // The total is sent with a flush. Like the adoption counters, it keeps accumulating across
        // re-enables.
        var washingStationEvent = new AnalyticsputPetInWashingStationSessionEvent
            (new AnalyticsPutPetInWashingStationNumberParameter(_washingStationUsagesSession));
        
        _analytics.SendEvent(washingStationEvent);
    }
}
