/*
 * A sample item carrying an animal's name, key, type, diseases and needed medicines. The animal
 * side fills it through SetInformationAboutAnimal, and save data restores it through LoadInfo.
 * Interacting with a ProbeMailBox stores that mailbox and its send point. Use then forces a drop,
 * fires events reporting the test, jumps the sample into the mailbox and destroys it when a
 * half-second rotation ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DiagnosticSampler : Interactable, ISaveLoad
{
    /// <summary>
    /// None disables the component at Awake and logs an error.
    /// </summary>
    [SerializeField] private SamplerType _samplerType;
    public List<Diseases> DiseasesInside
    {
        get { return _diseasesInside; }
    }

    /// <summary>
    /// Paired with _medicineNeeded: entry i of each list comes from the same disease, and they are
    /// saved as separate int arrays.
    /// </summary>
    private List<Diseases> _diseasesInside = new List<Diseases>();
    private List<Medicine> _medicineNeeded = new List<Medicine>();

    private Transform _desiredPos;

    private string _animalName = "";
    private string _animalsKey;
    private AnimalType _animalType;

    private ProbeMailBox _myMailBox;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        if (_samplerType == SamplerType.None)
        {
            Debug.LogError("No assigned sampler type to: " + name);
            enabled = false;
            return;
        }
    }

    public void SetInformationAboutAnimal(AnimalInfo animal, List<Disease> diseases)
    {
        InitializeAtAwake();
        Initialize();

        TooltipsHandler.ForceToInitialize(this);
        
        _animalName = animal.Name;
        _animalType = animal.Type;
        _animalsKey = animal.Key;
        
        // Appends, so the lists grow with every call.
        for (int i = 0; i < diseases.Count; i++)
        {
            _diseasesInside.Add(diseases[i].DiseaseType);
            _medicineNeeded.Add(diseases[i].NeededMedication);
        }


        TooltipsHandler.ChangeName("Sample of: " + name);
        TooltipsHandler.SetAdditionalInfoText("probe of: " + _animalName) ;
        TooltipsHandler.ShowAdditionalInfo();
    }

    public override void TryToInteractWith(Interactable otherInteractable)
    {
        var mailBox = otherInteractable as ProbeMailBox;
        if (mailBox == null)
        {
            base.TryToInteractWith(otherInteractable);
            return;
        }
        
        _myMailBox = mailBox;

        _desiredPos = mailBox.SendPoint;
        base.TryToInteractWith(otherInteractable);
    }

    /// <summary>
    /// Needs _myMailBox and _desiredPos, which are set only when TryToInteractWith received a
    /// ProbeMailBox.
    /// </summary>
    public override void Use()
    {
        _signalBus.Fire(new ForceToDropObjectEvent());

        SendAnimation();
        _player.UnpressedToDrop();
        // Not pickable once sent, so it cannot be grabbed during its flight before destruction.
        Pickable = false;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        if (!TooltipsHandler)
        {
            return;
        }
        
        TooltipsHandler.ShowAdditionalInfo();
    }

    private void SendAnimation()
    {
        // An empty disease list reports a probe without disease.
        if (_diseasesInside.Count == 0)
        {
            _signalBus.Fire(new PassActionEvent()
            {
                Action = PlayerAction.SendProbeWithoutDiseaseToVet
            });
        }
        else
        {
            _signalBus.Fire(new PassActionEvent()
            {
                Action = PlayerAction.SendProbeWithDiseaseToVet
            });
        }

        _signalBus.Fire(new SendHealthTestEvent
        {
            AnimalsKey = _animalsKey,
            animalType = _animalType,
            AnimalName = _animalName,
            ToCheckDiseases = _diseasesInside,
            SamplerType = _samplerType,
            MedicineNeeded = _medicineNeeded
        });
        
        // Kills running tweens on the transform before the jump and rotation start.
        DOTween.Kill(transform);

       
        _myMailBox.StartPuttingProbe();
        // Jumps to the send point with height 0.4, one bounce, over 0.5 s, and tells the mailbox
        // when it lands. The rotation of the same length then destroys the object.
        gameObject.transform.DOJump(_desiredPos.position, 0.4f, 1, 0.5f).OnComplete(() =>
        {
            _myMailBox.ProbePutInside();
        });
       gameObject.transform.DORotateQuaternion(Quaternion.Euler(0, 0,0),0.5f).OnComplete(CustomDestroy);
    }

    public SaveLoadInfo PassSaveInfo()
    {
        // Enums are stored as ints; LoadInfo casts them back in the same field order.
        var saveLoadInfo = new SaveLoadInfo
        {
            String_1 = _animalName,
            String_2 = _animalsKey,
            Int_1 = (int)_animalType,

            IntArray_1 = new int[_diseasesInside.Count],
            IntArray_2 = new int[_medicineNeeded.Count],
        };

        for (int i = 0; i < _diseasesInside.Count; i++)
        {
            saveLoadInfo.IntArray_1[i] = (int)_diseasesInside[i];
        }

        for (int i = 0; i < _medicineNeeded.Count; i++)
        {
            saveLoadInfo.IntArray_2[i] = (int)_medicineNeeded[i];
        }

        return saveLoadInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _animalName = saveLoadInfo.String_1;
        _animalsKey = saveLoadInfo.String_2;
        _animalType = (AnimalType) saveLoadInfo.Int_1;

        // Appends to the existing lists.
        for (int i = 0; i < saveLoadInfo.IntArray_1.Length; i++)
        {
            _diseasesInside.Add((Diseases)saveLoadInfo.IntArray_1[i]);
        }

        for (int i = 0; i < saveLoadInfo.IntArray_2.Length; i++)
        {
            _medicineNeeded.Add((Medicine)saveLoadInfo.IntArray_2[i]);
        }
    }

    private void CustomDestroy()
    {
        // Kill with complete set finishes any remaining tweens, firing their completion callbacks,
        // before the object is destroyed.
        DOTween.Kill(transform, true);
        Destroy(gameObject);
    }
}
