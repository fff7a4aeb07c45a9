/*
 * Carrier for cats, dogs, puppies and kittens that handles both directions. To take an animal out,
 * Use spawns it from the data files by its record's type and ID. It then locks the carrier, moves
 * the player to the player point and plays the Open animation, after which EnableAnimal shows the
 * animal, puts it in the player's hands and lets the van leave. To put an animal back, Use with an
 * accepted held animal fires PassCatToHumanEvent and PutInCat plays the animation.
 * PutInAnimalByAnimationEvent then drops and shrinks the animal into the carrier and reports it in
 * the vehicle three seconds later.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class CatDogCarrier : BaseCarrier
{
    /// <summary>
    /// Seconds between putting an animal in and firing AnimalInVehicleEvent.
    /// </summary>
    private const float _waitForCatTime = 3f;
    /// <summary>
    /// Animal last put back inside; the CatInside coroutine reads it after the wait.
    /// </summary>
    private AnimalInfo _placedAnimalInfo;

    public override void Use()
    {
        // base.Use tries taking an animal out first; if that locked the carrier, TryPutCatInside
        // then returns at its lock check.
        base.Use();

        TryPutCatInside();
    }
    
    public override void TryGetAnimalOut()
    {
        // There is nothing to take out when SpawnAnimal built no instance.
        if (_animalInfo == null)
        {
            return;
        }

        // The player's hands must be empty, because EnableAnimal puts the animal into them.
        if (_player.HeldInteractable())
        {
            return;
        }
        
        GetAnimalOut();
    }
    
    protected void GetAnimalOut()
    {
        // Player interactions stay locked until EnableAnimal unlocks them.
        _player.LockInteractions();
        
        // The target keeps the player's current height, so only the horizontal position changes;
        // both tweens take half a second.
        Vector3 newPosition = _playerPoint.position;
        newPosition.y = _player.transform.position.y;
        _player.transform.DOMove(newPosition, 0.5f);
        _player.transform.DORotate(_playerPoint.rotation.eulerAngles, 0.5f);
        
        _locked = true;

        // AnimalTakenIn also makes TakeInController dequeue this animal's record; saving is
        // blocked with the reason HoldingAnimal.
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalTakenIn });
        _signalBus.Fire(new ToggleBlockSaveGameEvent {Lock = true, Reason = BlockSavingReason.HoldingAnimal});
        
        StartAnimation();
        
        ShowInfo();
    }
    
    /// <summary>
    /// Runs for the put-in animation, either directly or from EnableAnimal when no animal was
    /// spawned. It needs the player to be holding an AnimalInfo.
    /// </summary>
    public void PutInAnimalByAnimationEvent()
    {
        _player.UnpressedToDrop();
        AnimalInfo animalInfo = _player.HeldInteractable().gameObject.GetComponent<AnimalInfo>();
        animalInfo.AnimalBehaviourController.ToggleAgent(false);
        animalInfo.AnimalAI.enabled = false;
        
        // The drop is instant and flagged to skip its usual drop handling, so the tweens below
        // take over the animal's placement.
        _signalBus.Fire(new ForceToDropObjectEvent
        {
            NuteDropSound = true,
            InstantDrop = true,
            SkipOnDrop = true
        });
        
        // Over one second the animal moves 0.15 units above the carrier's origin, takes the
        // carrier's rotation and shrinks to 0.6 scale.
        animalInfo.gameObject.transform.DOMove(transform.position + Vector3.up * 0.15f, 1f);
        animalInfo.gameObject.transform.DORotate(transform.rotation.eulerAngles, 1f);
        animalInfo.gameObject.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
        
        // Tweens still running on the player, such as those from GetAnimalOut, are killed before
        // the new ones start; the move lasts 1.5 s and the turn 0.5 s.
        _player.transform.DOKill();
        Vector3 newPosition = _playerPoint.position;
        newPosition.y = _player.transform.position.y;
        _player.transform.DOMove(newPosition, 1.5f);
        _player.transform.DORotate(_playerPoint.rotation.eulerAngles, 0.5f);
        
        // Releases the player block that PutInCat set.
        _signalBus.Fire(new BlockPlayerEvent(false, this));
       
        _placedAnimalInfo = animalInfo;
        StartCoroutine(CatInside());
    }

    /// <summary>
    /// Blocks the player and plays the Open animation for putting an animal in; the carrier stays
    /// locked, so Use does nothing in the meantime.
    /// </summary>
    public void PutInCat()
    {
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        
        _animator.SetTrigger(_open);
        _locked = true;
    }

    protected override void SpawnAnimal()
    {
        base.SpawnAnimal();
        
        if (_thisAnimal == null)
        {
            return;
        }

        _animalInfo = null;
        AnimalType animalType = AnimalType.None;
        
        // The Type string is compared with the enum names to pick the data list, and the record's
        // ID indexes that list. For example, Type "Puppy" with ID 2 instantiates
        // PuppiesAll[2].ModelPrefab at the carrier's pose, with no parent.
        if (_thisAnimal.Type == AnimalType.Dog.ToString())
        {
            animalType = AnimalType.Dog;
            var prefab = _animalsDataBase.Dogs[_thisAnimal.ID].ModelPrefab;
            _animalInfo = _container.InstantiatePrefab(prefab, transform.position, transform.rotation, null).GetComponent<AnimalInfo>();
        }
        else if (_thisAnimal.Type == AnimalType.Cat.ToString())
        {
            animalType = AnimalType.Cat;
            var prefab = _animalsDataBase.Cats[_thisAnimal.ID].ModelPrefab;
            _animalInfo = _container.InstantiatePrefab(prefab, transform.position, transform.rotation, null).GetComponent<AnimalInfo>();
        }
        else if (_thisAnimal.Type == AnimalType.Puppy.ToString())
        {
            animalType = AnimalType.Puppy;
            var prefab = _animalsDataBase.PuppiesAll[_thisAnimal.ID].ModelPrefab;
            _animalInfo = _container.InstantiatePrefab(prefab, transform.position, transform.rotation, null).GetComponent<AnimalInfo>();
        }
        else if (_thisAnimal.Type == AnimalType.Kitten.ToString())
        {
            animalType = AnimalType.Kitten;
            var prefab = _animalsDataBase.KittiesAll[_thisAnimal.ID].ModelPrefab;
            _animalInfo = _container.InstantiatePrefab(prefab, transform.position, transform.rotation, null).GetComponent<AnimalInfo>();
        }
        
        _animal = _animalInfo.gameObject;

        InitAnimal(animalType);
        // Clearing the record makes later ShowInfo calls unclickable and means the next Use spawns
        // nothing.
        _thisAnimal = null;
    }

    public override void EnableAnimal()
    {
        base.EnableAnimal();
        
        // No spawned animal means this animation is a put-in, so it is forwarded to
        // PutInAnimalByAnimationEvent when the player holds an animal.
        if (_animalInfo == null)
        {
            if (_player.HeldInteractable().gameObject.GetComponent<AnimalInfo>())
            {
                PutInAnimalByAnimationEvent();
            }

            return;
        }

        // The agent is off while the animal is placed at the carrier and grown from 0.3 to full
        // scale over 0.3 s.
        _animalInfo.AnimalBehaviourController.GetAgent().enabled = false;
        _animalInfo.transform.position = transform.position;
        _animalInfo.transform.rotation = transform.rotation;
        _animalInfo.gameObject.SetActive(true);

        _animalInfo.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        _animalInfo.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
        _signalBus.Fire(new PassAnimalToStatusesControllerEvent { AnimalInfo = _animalInfo });
        
        // The player is unlocked and unblocked before PickUp hands the animal over; the animal's
        // collider is then switched off.
        _player.UnlockInteractions();
        _signalBus.Fire(new BlockPlayerEvent(false, this));
        _player.PickUp(_animalInfo.Interaction);
        _animalInfo.Interaction.TurnOffCollider();

        // Key and instance are cleared and the carrier is locked, so Use cannot release the same
        // animal again.
        _animalKey = "";
        
        if (_animalInfo)
        {
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalReleased });
        }
        
        _animalInfo = null;

        _locked = true;
        
        // Lets the van leave; Van is fetched from _vehicleObject by GetComponent.
        Van.VanCanGo();
    }

    /// <summary>
    /// Fires PassCatToHumanEvent only when the carrier is unlocked, the player holds an AnimalInfo
    /// and its Type is in _possibleAnimalTypes; every other case returns quietly.
    /// </summary>
    void TryPutCatInside()
    {
        if (_locked)
        {
            return;
        }
        
        if (_player.HeldInteractable() == null)
        {
            return;
        }

        AnimalInfo animalInfo = _player.HeldInteractable().gameObject.GetComponent<AnimalInfo>();
        
        if (animalInfo == null)
        {
            return;
        }

        if (!_possibleAnimalTypes.Contains(animalInfo.Type))
        {
            return;
        }

        _signalBus.Fire(new PassCatToHumanEvent {AnimalInfo = animalInfo});
    }

    /// <summary>
    /// AnimalInVehicleEvent fires 3 s after the put-back starts, with the animal put inside.
    /// </summary>
    IEnumerator CatInside()
    {
        yield return new WaitForSeconds(_waitForCatTime);
        
        _signalBus.Fire(new AnimalInVehicleEvent(_placedAnimalInfo));
    }
}
