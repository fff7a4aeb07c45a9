/*
 * Base behaviour for an interactable animal carrier that sits in a vehicle. PassAnimalToTake
 * stores a queued animal's record. Use, when the carrier is not locked, spawns the animal through
 * the overridable SpawnAnimal and then tries to take it out through TryGetAnimalOut. InitAnimal
 * copies the record's name, needs, injury chances, disease and icon onto the spawned AnimalInfo.
 * The Animator's Open trigger drives the opening, while FinishAnimation and ToggleLock decide
 * whether the carrier can be used again; derived carriers fill in the empty virtual steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BaseCarrier : Interactable
{
    [Inject] protected MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] protected AnimalsFiles _animalsDataBase;
    [Inject] protected AudioClipDataBase _audioClipDataBase;
    /// <summary>
    /// Derived carriers instantiate animal prefabs through this container, so the prefabs get their
    /// injected dependencies.
    /// </summary>
    [Inject] protected DiContainer _container;
    [Inject] protected PlayerInfo _playerInfo;
    
    /// <summary>
    /// ShowInfo shows this cursor while an animal record is waiting.
    /// </summary>
    [SerializeField] private CursorType _openCarrierCursor = CursorType.OpenCarrier;

    /// <summary>
    /// Derived carriers move and turn the player to this point while an animal is taken out or put
    /// in, keeping the player's own height.
    /// </summary>
    [SerializeField] protected Transform _playerPoint;

    /// <summary>
    /// SetMaterialByAnimalType picks between this material and the puppies material.
    /// </summary>
    [SerializeField] private Material _adultAnimalsMaterial;
    [SerializeField] private Material _puppiesMaterial;
    [SerializeField] private Renderer _renderer;
    [SerializeField] protected Transform _animalTarget;

    /// <summary>
    /// Animal types that derived carriers accept when an animal is put back inside, checked with
    /// Contains.
    /// </summary>
    [SerializeField] protected List<AnimalType> _possibleAnimalTypes = new List<AnimalType>();
    [SerializeField] protected GameObject _vehicleObject;

    /// <summary>
    /// Record of the animal waiting inside, set by PassAnimalToTake; while it is non-null, ShowInfo
    /// makes the carrier clickable.
    /// </summary>
    protected AnimalToTakeInfo _thisAnimal;
    /// <summary>
    /// Scene instance built from _thisAnimal by SpawnAnimal; FinishAnimation clears it.
    /// </summary>
    protected AnimalInfo _animalInfo;
    protected Animator _animator;
    
    protected GameObject _animal;
    private AudioSource _audioSource;

    /// <summary>
    /// Fetched with GetComponent on every access, so it returns null when the vehicle object has no
    /// Van.
    /// </summary>
    public Van Van => _vehicleObject.GetComponent<Van>();
    public Vehicle Vehicle => _vehicleObject.GetComponent<Vehicle>();

    /// <summary>
    /// Name of the Animator trigger that plays the opening animation.
    /// </summary>
    protected string _open = "Open";
    /// <summary>
    /// InitAnimal fills this with the key of the last initialised animal.
    /// </summary>
    protected string _animalKey = "";

    /// <summary>
    /// While true, Use does nothing and ShowInfo makes the carrier unclickable.
    /// </summary>
    protected bool _locked;

    [SerializeField]
    public GameObject VehicleObject
    {
        get => _vehicleObject;
        set => _vehicleObject = value;
    }
    
    protected override void Initialize()
    {
        base.Initialize();

        // The player can never pick up a carrier.
        Pickable = false;

        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
        // The first interaction stays forbidden until FinishAnimation allows it again; the Count
        // check covers a carrier that has no interactions.
        if (Interactions.Count > 0)
        {
            Interactions[0].ActionForbidden = true;
        }

        if (_thisAnimal is null)
        {
            TooltipsHandler.SetLeftTooltip("");
        }
    }

    public override void Use()
    {
        // A locked carrier ignores use, so neither base.Use nor spawning runs.
        if (_locked)
        {
            return;
        }
        
        base.Use();
        
        // Spawning comes first because the derived TryGetAnimalOut versions return early while
        // _animalInfo is still null.
        SpawnAnimal();
        
        TryGetAnimalOut();
    }

    public virtual void TryGetAnimalOut()
    {
    }

    /// <summary>
    /// Only stores the record; nothing spawns until Use.
    /// </summary>
    public void PassAnimalToTake(AnimalToTakeInfo animal)
    {
        _thisAnimal = animal;
    }

    public void StartAnimation()
    {
        _animator.SetTrigger(_open);
    }

    public void ToggleLock(bool toggle)
    {
        // Unlocking fires RefreshPlayerFocusEvent naming this carrier; locking fires nothing.
        _locked = toggle;

        if (toggle is false)
        {
            _signalBus.Fire(new RefreshPlayerFocusEvent {Interactable = this});
        }
    }

    /// <summary>
    /// Dogs, cats and any other type get the adult material, while puppies and kittens get the
    /// puppies material. Does nothing without a renderer.
    /// </summary>
    public void SetMaterialByAnimalType(AnimalType animalType)
    {
        if (_renderer == null)
        {
            return;
        }
        
        switch (animalType)
        {
            case AnimalType.Dog:
                _renderer.material = _adultAnimalsMaterial;
                break;
            case AnimalType.Cat:
                _renderer.material = _adultAnimalsMaterial;
                break;
            case AnimalType.Puppy:
                _renderer.material = _puppiesMaterial;
                break;
            case AnimalType.Kitten:
                _renderer.material = _puppiesMaterial;
                break;
            default:
                _renderer.material = _adultAnimalsMaterial;
                break;
        }
    }
    
    public virtual void EnableAnimal()
    {
    }

    protected virtual void SpawnAnimal()
    {
    }

    /// <summary>
    /// Needs both _animalInfo and _thisAnimal to be set. The instance stays inactive while its
    /// state is copied; the derived carrier's EnableAnimal shows it later.
    /// </summary>
    protected void InitAnimal(AnimalType animalType)
    {
        _animalInfo.gameObject.SetActive(false);
        _animalInfo.Initialize(animalType, _thisAnimal.Name, _thisAnimal.ID);
        _animalInfo.InternalState.SetState(_thisAnimal.Health, AnimalNeedType.Health);
        _animalInfo.InternalState.SetState(_thisAnimal.Hunger, AnimalNeedType.Hunger);
        _animalInfo.InternalState.SetState(_thisAnimal.Thirst, AnimalNeedType.Thirst);
        // The record's Cleanliness value feeds the Hygiene need.
        _animalInfo.InternalState.SetState(_thisAnimal.Cleanliness, AnimalNeedType.Hygiene);
        _animalInfo.InternalState.SetState(_thisAnimal.Fun, AnimalNeedType.Fun);
        _animalInfo.InternalState.SetState(_thisAnimal.Bladder, AnimalNeedType.Bladder);
        _animalInfo.InternalState.SetStartGeneralStatus(_thisAnimal.GeneralStatus);

        _animalInfo.Wounds.WoundChance = _thisAnimal.WoundChance;
        _animalInfo.Breaks.BreakChance = _thisAnimal.BreakChance;
        _animalInfo.Wounds.PoundChance = _thisAnimal.PoundChance;

        _animalInfo.Wounds.Initialize(_thisAnimal.IsWounded, _thisAnimal.HasPoundedItem);

        _animalInfo.IconID = _thisAnimal.IconID;
        _animalInfo.MyAdoptedAnimalInfo.Id = _thisAnimal.ID;

        _animalInfo.Breaks.Initialize(_thisAnimal.HasBrokenLimb);

        // A negative DiseaseID means no fixed disease, and any value from 0 upward is cast to
        // Diseases. IsSick is checked separately and asks for one more, random disease.
        if (_thisAnimal.DiseaseID >= 0)
        {
            _animalInfo.DiseasesController.AddDisease(((Diseases)_thisAnimal.DiseaseID), false);
        }

        if (_thisAnimal.IsSick)
        {
            _animalInfo.DiseasesController.AddRandomDisease();
        }

        // GetAnimalByKey later looks the animal up by this key in the owned-animals database.
        _animalKey = _animalInfo.Key;

        _animalInfo.AdoptionHistory = TranslationKeys.RandomAdoptionHistoryKey();
    }

    /// <summary>
    /// Parses the record's Type string into AnimalType, and Enum.Parse throws for an unknown name.
    /// It then registers a new owned entry that wraps the instance, re-initialises the instance
    /// with that entry's Id and links the two.
    /// </summary>
    private void MoveToOwnedDataBase(AnimalInfo animalInfo, AnimalToTakeInfo adoptInfo)
    {
        AnimalType animalType = (AnimalType)System.Enum.Parse(typeof(AnimalType), adoptInfo.Type);
        AdoptedAnimalInfo myAnimalsInfo = new()
        {
            AnimalInfo = animalInfo,
            Id = adoptInfo.ID
        };
        
        _myAnimalsDataBase.AddAnimalToDataBase(myAnimalsInfo);
        
        animalInfo.Initialize(animalType, adoptInfo.Name, myAnimalsInfo.Id);
        animalInfo.MyAdoptedAnimalInfo = myAnimalsInfo;
    }

    /// <summary>
    /// Ends the carrier's turn: it allows the first interaction again, forgets the instance and
    /// locks the carrier until ToggleLock(false).
    /// </summary>
    public void FinishAnimation()
    {
        if (Interactions.Count > 0)
        {
            Interactions[0].ActionForbidden = false;
        }

        _animalInfo = null;
        _locked = true;
        
        TooltipsHandler.SetLeftTooltip("");

        // Stops any pending or repeating Invoke of DoCrySound on this component.
        CancelInvoke("DoCrySound");
    }

    void GetAnimalByKey()
    {
        _animalInfo = _myAnimalsDataBase.GetAnimalByKey(_animalKey);
        _animalInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// The carrier is clickable only when a record is waiting and it is not locked; the lock check
    /// runs second, so it wins. For example, a waiting animal plus a lock gives false.
    /// </summary>
    public override void ShowInfo()
    {
        if (_thisAnimal is not null)
        {
            TooltipsHandler.SetCursor(_openCarrierCursor);

            Clickable = true;
        }
        else
        {
            Clickable = false;
        }

        if (_locked)
        {
            Clickable = false;
        }
        
        base.ShowInfo();
    }
    
    private void DoCrySound()
    {
        _audioSource.PlayOneShot(_audioClipDataBase.GetClip(SoundID.Dog_Crying));
    }

    /// <summary>
    /// Using another held object on the carrier shows no interaction, only the default name.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        OnEnterNoInteraction();
        TooltipsHandler.ShowDefaultName();
    }
}
