/*
 * Answers GetProbeEvent by creating a DiagnosticSampler that holds the animal and those of its
 * diseases whose type is in `_examineableDiseases`, then making the player pick it up. It
 * subscribes in Start and unsubscribes in OnDestroy, raising the shared sampler count by 1 and
 * lowering it by 1 to match.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ProbeCollecter : MonoBehaviour
{
    [SerializeField] List<Diseases> _examineableDiseases = new List<Diseases>();

    [SerializeField] DiagnosticSampler _probe;


    [Inject] private readonly SignalBus _signalBus;



    private void Start()
    {
        _signalBus.Subscribe<GetProbeEvent>(GetProbe);
        _signalBus.Fire(new ChangeSyringesSamplersCountEvent() { Value = 1 });
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<GetProbeEvent>(GetProbe);
        _signalBus.Fire(new ChangeSyringesSamplersCountEvent() { Value = -1 });
    }

    void GetProbe(GetProbeEvent myEvent)
    {
        // A fresh copy of the sampler prefab for each event.
        var probe = Instantiate(_probe);
        probe.SetInformationAboutAnimal(myEvent.Animal, FoundDiseases(myEvent.Animal));

        _signalBus.Fire(new ForceToPickUpObjectEvent() { Object = probe });
    }

    /// <summary>
    /// Returns null, with an error log, when the animal, its controller or its disease list is
    /// missing, so the sampler receives null rather than an empty list. Null diseases are skipped,
    /// and a list with no matching types gives an empty result.
    /// </summary>
    List<Disease> FoundDiseases(AnimalInfo animal)
    {
        if(animal == null)
        {
            Debug.LogError("Trying to find disease, but animal is null");
            return null;
        }

        if(animal.DiseasesController == null)
        {
            Debug.LogError("Trying to find disease, but disease controller is null");
            return null;
        }

        if(animal.DiseasesController.AnimalDiseases == null)
        {
            Debug.LogError("Trying to find disease, but animal diseases are null");
            return null;
        }

        var examinedDiseases = new List<Disease>();

        var diseases = animal.DiseasesController.AnimalDiseases;
        for(int i = 0; i < diseases.Count; i++)
        {
            var disease = diseases[i];

            if (disease == null)
                continue;

            if (_examineableDiseases.Contains(disease.DiseaseType))
                examinedDiseases.Add(disease);

        }

        return examinedDiseases;
    }
}
