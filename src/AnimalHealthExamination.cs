/*
 * Queues health-test samples and, after a configured delay, turns each one into a notification and
 * an email. AddAnimalToExamine answers a SendHealthTestEvent by firing a "sample sent"
 * notification and appending a HealthExaminationInfo with a countdown. Update ticks those
 * countdowns and hands an expired entry to SendEmail, which picks one of three outcomes: healthy,
 * another probe needed, or a diagnosis listing diseases and medicines. The pending list is the
 * only state; it is written to and restored from the save data on the save and load signals, which
 * are subscribed only between OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class AnimalHealthExamination : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoad;
    [Inject] private readonly GameplaySettings _gameplaySettings;

    /// <summary>
    /// Pending examinations in arrival order; an entry is removed once its result has been sent.
    /// </summary>
    private List<HealthExaminationInfo> _examinationList = new List<HealthExaminationInfo>();

    private void OnEnable()
    {
        _signalBus.Subscribe<SendHealthTestEvent>(AddAnimalToExamine);

        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SendHealthTestEvent>(AddAnimalToExamine);

        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
    }

    private void Update()
    {
        if (_examinationList.Count <= 0)
            return;

        // At most one examination completes per frame. The break is required because Remove
        // changes the list, and continuing the foreach would make the enumerator throw. Entries
        // after the completed one skip their decrement for that frame.
        foreach (var examination in _examinationList)
        {
            examination.Timer -= Time.deltaTime;
            if (examination.Timer <= 0)
            {
                SendEmail(examination);
                _examinationList.Remove(examination);
                break;
            }
        }                       
    }

    private void AddAnimalToExamine(SendHealthTestEvent sendHealtTestEvent)
    {
        // The delay is read when the sample is queued, so each entry keeps the setting in force at
        // that moment.
        var timeDelay = _gameplaySettings.ExaminationTimeSendingEmailDelay;
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.SampleSendNotification));        
        _examinationList.Add(new HealthExaminationInfo(sendHealtTestEvent, timeDelay));
    }

    /// <summary>
    /// Checks run in order: no diseases gives the healthy email, diseases without medicines give
    /// the another-probe email, and only otherwise is the full diagnosis built.
    /// </summary>
    private void SendEmail(HealthExaminationInfo info)
    {
        if (info.AnimalsDiseases.Length == 0)
        {
            DidntFindDisease(info);
            return;
        }

        if (info.Medicines.Length == 0)
        {
            DidntFindMedicine(info);
            return;
        }

        var animalTranslationParameter = new TranslationParameter(TranslationKeys.AnimalNameKey, info.AnimalName);
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AvailableHealthResult, animalTranslationParameter));

        // Lists with more than one item start on a new line as tab-indented bullets; a single item
        // stays inline with no prefix.
        var diseasesString = info.AnimalsDiseases.Length > 1 ? "\n" : "";
        var medicineString = info.Medicines.Length > 1 ? "\n" : "";

        var translationParameters = new List<TranslationParameter>();

        // Each disease adds a placeholder such as {[DISEASE0]} plus a parameter named DISEASE0
        // whose value is that disease's translation key. With two diseases the string becomes
        // "\n\t- {[DISEASE0]}\n\t- {[DISEASE1]}\n".
        for (int i = 0; i < info.AnimalsDiseases.Length; i++)
        {
            diseasesString += info.AnimalsDiseases.Length > 1 ? "\t- " : "";
            diseasesString += "{[DISEASE" + i + "]}";
            diseasesString += info.AnimalsDiseases.Length > 1 ? "\n" : "";
            translationParameters.Add(new TranslationParameter("DISEASE" + i, TranslationKeys.GetDiseaseTranslationKey((Diseases)info.AnimalsDiseases[i])));
        }
        
        for (int i = 0; i < info.Medicines.Length; i++)
        {            
            medicineString += info.Medicines.Length > 1 ? "\t- " : "";
            medicineString += "{[MEDICINE" + i + "]}";
            // Unlike the disease list, the line break is skipped after the last medicine, so two
            // medicines give "\n\t- {[MEDICINE0]}\n\t- {[MEDICINE1]}".
            medicineString += info.Medicines.Length != (i+1) ? "\n" : "";
            translationParameters.Add(new TranslationParameter("MEDICINE" + i, TranslationKeys.GetMedicineTranslationKey((Medicine)info.Medicines[i])));
        }

        var samplerTranslationParameter = new TranslationParameter(TranslationKeys.SampleKey, TranslationKeys.GetSamplerTranslationKey((SamplerType)info.SamplerType));
        var diseasesTranslationParameter = new TranslationParameter(TranslationKeys.DiseaseKey, diseasesString);
        var medicineTranslationParameter = new TranslationParameter(TranslationKeys.MedicineKey, medicineString);

        // The content parameters hold both the per-item DISEASEi and MEDICINEi entries and the
        // composed list strings that refer to them by name.
        translationParameters.Add(samplerTranslationParameter);
        translationParameters.Add(diseasesTranslationParameter);
        translationParameters.Add(medicineTranslationParameter);

        var sendEmailEvent = new SendEmailEvent(TranslationKeys.AnimalSick)
        {
            TopicParameters = new[]{animalTranslationParameter, samplerTranslationParameter},
            ContentParameters = translationParameters.ToArray()
        };

        _signalBus.Fire(sendEmailEvent);

        // Reports the vet email as a player action, as the healthy outcome also does.
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.GotEmailFromVet});
    }

    /// <summary>
    /// The healthy result email carries only the animal name as a topic parameter and sets no
    /// content parameters.
    /// </summary>
    private void DidntFindDisease(HealthExaminationInfo info)
    {
        var animalTranslationParameter = new TranslationParameter(TranslationKeys.AnimalNameKey, info.AnimalName);
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AvailableHealthResult, animalTranslationParameter));

        var sendEmailEvent = new SendEmailEvent(TranslationKeys.AnimalHealthy)
        {
            TopicParameters = new[] { animalTranslationParameter },
        };

        _signalBus.Fire(sendEmailEvent);

        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.GotEmailFromVet });
    }

    /// <summary>
    /// Asks for another probe using the sampler type; unlike the other two outcomes, it fires no
    /// player action.
    /// </summary>
    private void DidntFindMedicine(HealthExaminationInfo info)
    {
        var animalTranslationParameter = new TranslationParameter(TranslationKeys.AnimalNameKey, info.AnimalName);
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AvailableHealthResult, animalTranslationParameter));

        var samplerTranslationParameter = new TranslationParameter(TranslationKeys.SampleKey, TranslationKeys.GetSamplerTranslationKey((SamplerType)info.SamplerType));

        var sendEmailEvent = new SendEmailEvent(TranslationKeys.AnimalAnotherProbe)
        {
            TopicParameters = new[] { animalTranslationParameter, samplerTranslationParameter },
            ContentParameters = new[] { animalTranslationParameter, samplerTranslationParameter }
        };

        _signalBus.Fire(sendEmailEvent);
    }

    /// <summary>
    /// The array holds the same entry objects as the list, since Timer is assigned through the
    /// foreach variable and the type must therefore be a class.
    /// </summary>
    private void SaveGame()
    {
        _saveLoad.SaveData.HealthExamination = _examinationList.ToArray();
    }

    /// <summary>
    /// Clearing first makes the loaded entries replace the current ones rather than add to them.
    /// The entries keep their remaining timers, so countdowns resume where they were saved.
    /// </summary>
    private void LoadGame()
    {
        _examinationList.Clear();
        for (var i = 0; i < _saveLoad.SaveData.HealthExamination.Length; i++)
        {
            _examinationList.Add(_saveLoad.SaveData.HealthExamination[i]);
        }
    }
}
