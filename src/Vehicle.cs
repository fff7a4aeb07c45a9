/*
 * Van that takes animals handed over by the player. EnableChecking opens the doors and plays the
 * door sound if a raycast toward the player reaches a Player-tagged collider, otherwise the horn;
 * CloseDoor clears Enabled and closes them. While Enabled, SendLeashInfo and SendAnimalInfo fire
 * signals handing the animal to a human and refresh the player's focus. AllowToFocusCar and
 * AllowToFocusCarrier switch between showing the carrier and enabling the blocking collider.
 * InitializeAdoptionSystem must run before IsCorrectAnimal.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class Vehicle : Interactable
{
    public Transform EnterPoint;
    public Transform SitPoint;

    public BaseCarrier Carrer
    {
        get { return _carrer; }
    }

    [SerializeField] private float _detectionDist = 10;
    /// <summary>
    /// ~0 sets every bit, so by default the ray tests all layers.
    /// </summary>
    [SerializeField] private LayerMask _detectionMask = ~0;

    [SerializeField] private BaseCarrier _carrer;
    [SerializeField] private BoxCollider _boxColliderForBlockPossibilityThrowingItemsInsideVan;
    [Inject] private AudioClipDataBase _audioClipDataBase;
    
    private AudioSource _audio;
    private Animator _anim;
    private Adoption _adoptionSystem;
    string openDoor = "Open";
    string closeDoor = "Close";
    public bool Enabled { get; private set; }

    protected override void Initialize()
    {
        // Starts true, so hand-offs are accepted before any EnableChecking call.
        Enabled = true;
        base.Initialize();
        _anim = GetComponent<Animator>();
        _audio = GetComponent<AudioSource>();
    }

    public void InitializeAdoptionSystem(Adoption adoption)
    {
        _adoptionSystem = adoption;
    }

    public bool IsCorrectAnimal(AnimalInteraction interaction)
    {
        // _adoptionSystem stays unset until InitializeAdoptionSystem is called.
        return _adoptionSystem.IsCorrectAnimal(interaction);
    }


    public void EnableChecking()
    {
        Enabled = true;
        _anim.SetTrigger(openDoor);

        // Only the first non-trigger hit within _detectionDist counts, so a player farther than 10
        // units or behind another collider gets the horn.
        if (Physics.Raycast(
                new Ray(transform.position, _player.transform.position - transform.position),
                out RaycastHit hit, _detectionDist, _detectionMask, QueryTriggerInteraction.Ignore)
            && hit.collider.tag == "Player")
        {
            _audio.clip = _audioClipDataBase.GetClip(SoundID.Vehicle_Door_Open);
            _audio.Play();
        }
        else
        {
            _audio.clip = _audioClipDataBase.GetClip(SoundID.Vehicle_Horn);
            _audio.Play();
        }
    }

    public void SendLeashInfo(Leash leash)
    {
        // Ignored after CloseDoor until EnableChecking sets Enabled again.
        if (!Enabled) return;
        _signalBus.Fire(new PassDogToHumanEvent() { Leash = leash });
        _player.GetPlayerFocus().RefreshFocus();
    }

    public void SendAnimalInfo(AnimalInfo animalInfo)
    {
        if (!Enabled) return;
        _signalBus.Fire(new PassAnimalToHumanWithoutLeashEvent { AnimalInfo = animalInfo });
        _player.GetPlayerFocus().RefreshFocus();
    }

    public void CloseDoor()
    {
        Enabled = false;
        _anim.SetTrigger(closeDoor);
    }

    public void AllowToFocusCar()
    {
        // Hides the carrier and turns on the collider that blocks thrown items, the reverse of
        // AllowToFocusCarrier.
        Carrer.gameObject.SetActive(false);
        if(_boxColliderForBlockPossibilityThrowingItemsInsideVan != null)
            _boxColliderForBlockPossibilityThrowingItemsInsideVan.enabled = true;
    }

    public void AllowToFocusCarrier(AnimalType animalType)
    {
        Carrer.gameObject.SetActive(true);
        // The carrier's material is matched to the incoming animal's type.
        Carrer.SetMaterialByAnimalType(animalType);
        if(_boxColliderForBlockPossibilityThrowingItemsInsideVan != null)
            _boxColliderForBlockPossibilityThrowingItemsInsideVan.enabled = false;
    }

    public void PlayCloseDoorSound()
    {
        // CloseDoor does not call this, so the close sound plays only when this method is invoked.
        _audio.clip = _audioClipDataBase.GetClip(SoundID.Vehicle_Door_Close);
        _audio.Play();
    }
}
