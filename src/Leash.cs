/*
 * Binds one animal at a time to the player and drives it along as the player moves. Each frame it
 * runs the base update, clears the leash if the bound animal object is gone, reports location
 * changes and cycles the dog's walk animation. Use sends the focused interactable to a handler
 * chosen by its type, but only when a configured interaction exists and is not forbidden;
 * ShowInteractInfoWithOtherObject sets that forbidden flag for pillows and huts. GoToTarget picks
 * a point ahead of the player and sets the animal's pace from the curve. Binding puts a spawned
 * collar on a dog or shows a cat's own suspenders, and unbinding removes or hides it again.
 */
using System;
using DG.Tweening;
using Obi;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;


[RequireComponent(typeof(LeashVisualization))]
public class Leash : BaseLeash
{
    /// <summary>
    /// Seconds of player velocity added to the target point when the forward raycast misses, so the
    /// animal heads to where the player is going.
    /// </summary>
    [SerializeField] private float _playersDirectionForsightLength = 2f;
    // дистанция изменения point
    [SerializeField] private float _distToChooseNewPoint = 2f;
    /// <summary>
    /// x and y are the minimum and maximum seconds between random walk-type changes of a bound dog.
    /// </summary>
    [SerializeField] private Vector2 _dogWalkChangeTime = new Vector2(10f,30f);
    
    [SerializeField] private float _rayLength = 2f; // длина луча поиска целевой точки
    [SerializeField] private LayerMask _mask; // маска земли
    [SerializeField] private CollarDatabase _collarDatabase; // база данных ошейников
    /// <summary>
    /// Sampled at distance divided by _maxDistance; the result scales the walking speed only, never
    /// the running speed.
    /// </summary>
    [SerializeField] private AnimationCurve _runCurve = new AnimationCurve();
    /// <summary>
    /// Максимальная длина поводка
    /// </summary>
    public float MaxLength => _maxLength;

    [SerializeField] private float _maxLength; // максимальная длина поводка

    #region PRIVATE FIELDS

    private DogAI _dogAI; // ссылка на цель
    /// <summary>
    /// Last location passed to OnChangeLocation; it keeps its value after an unbind.
    /// </summary>
    private LocationType _myAnimalsLocation; // переменная локации моего животного

    /// <summary>
    /// Counts down in seconds; it starts at zero, so a walk type is picked on the first frame a dog
    /// is bound.
    /// </summary>
    private float _dogWalkTimer;
    private float _currentDogWalk;
    //собака с ошейником
    private GameObject _collar;
    private Material _randomMaterial;
    
    
    // поправка для ошейника 
    private Vector3 _collarPosition = new Vector3(-0.00001f, -0.00676f, -0.00060f);
    /// <summary>
    /// Applied as local position, Euler rotation and scale after the collar is parented to the head
    /// bone.
    /// </summary>
    private Vector3 _collarRotation = new Vector3( -20.834f,  0.0f,        0.000f);
    private Vector3 _collarScale    = new Vector3( 0.010f,    0.01000114f, 0.010f);
    
    private Vector3 _targetPos;
    /// <summary>
    /// Only GetSamplePoint sets this, and it never turns back to false.
    /// </summary>
    private bool _hasTargetPos;

    #endregion
    #region UPDATE

    /// <summary>
    /// WhileDogBound runs before CheckDogsLocation, so a destroyed animal is unbound before its
    /// location would be read.
    /// </summary>
    private void Update()
    {
        base.Update();
        WhileDogBound();
        CheckDogsLocation();
        HandleDogWalkAnimation();
    }


    #endregion

    /// <summary>
    /// An interactable type with no configured interaction, or one marked forbidden, does nothing
    /// here.
    /// </summary>
    public override void Use()
    {
        Interactable interactable = _player.FocusedInteractable();
        if (TryGetInteractionType(interactable.InteractableType, out Interaction interaction))
        {
            if (interaction.ActionForbidden)
            {
                return;
            }
        }
        else
        {
            return;
        }
        switch (interactable.InteractableType)
        {
            case InteractableTypes.Animal:
                UseAnimal();
                break;
            case InteractableTypes.Vehicle:
                UseVehicle(interactable as Vehicle);
                break;
            case InteractableTypes.SurgeryTable:
                UseSurgeryTable(interactable);
                break;
            case InteractableTypes.Carrier:
                PassAnimalToCarrier(interactable);
                // Both handlers run: the pass step does nothing unless a non-dog is bound, and the
                // take step always asks the carrier to release its animal.
                TakeAnimalFromCarrier(interactable);
                break;
            case InteractableTypes.WashingPlace:
                PassAnimalToWashingPlace(interactable);
                break;
            case InteractableTypes.PhotoTable:
                PassAnimalToPhotoTable(interactable);
                break;
            case InteractableTypes.Pillow:
                UsePillow(interactable);
                break;
            case InteractableTypes.Hut:
                UseHut(interactable);
                break;
        }
    }


    /// <summary>
    /// Example: walking, ratio 0.5, curve value 0.8 there, walking speed 2 gives 1.6; running
    /// ignores the ratio and returns RunningSpeed as is.
    /// </summary>
    private float CalculateSpeed(float distanceFromPlayer, AnimalBehaviourController behaviour, bool running)
    {
        if (!running)
        {
            return behaviour.WalkingSpeed * _runCurve.Evaluate(distanceFromPlayer);
        }
        else
        {
            return behaviour.RunningSpeed;
        }
    }

    /// <summary>
    /// Random.value is in [0, 1], so the offset runs from half a unit left to half a unit right of
    /// the player, along the player's right axis.
    /// </summary>
    private Vector3 GetRandomOffset()
    {
        float randomVal = UnityEngine.Random.value - 0.5f;
        return _player.transform.right * randomVal;
    }
    
    /// <summary>
    /// Casts forward from the player up to _rayLength. On a miss the point is projected ahead: with
    /// velocity (1,0,0), foresight 2, forward (1,0,0) and _maxLength 3, it is the player position
    /// plus (5, -0.55, 0). On a hit it casts down from 90% of the way to the hit point, and any
    /// ground found there puts the target back on the player. The result is snapped to the Walkable
    /// navmesh within 10 units when possible.
    /// </summary>
    private Vector3 GetSamplePoint()
    {
        Vector3 targetPos;
        Physics.Raycast(_player.Info.transform.position, _player.Info.transform.forward, out var hit,
            _rayLength, _mask);
        if (hit.transform == null)
        {
            targetPos = _player.Info.transform.position + _player.Info.Rb.velocity * _playersDirectionForsightLength +
                        _player.transform.forward * _maxLength - new Vector3(0,0.55f,0);
        }
        else
        {
            targetPos = hit.point;
            Physics.Raycast( _player.Info.transform.position +
                            (hit.point - _player.Info.transform.position) * 0.9f, Vector3.down,
                out hit, 10, _mask);
            if (hit.transform != null)
            {
                targetPos = _player.Info.transform.position;
            }
        }

        // A new point within _distToChooseNewPoint of the last target is ignored, so small player
        // moves don't re-path the animal every frame. _targetPos holds the last point returned.
        if (_hasTargetPos && Vector3.Distance(targetPos, _targetPos) < _distToChooseNewPoint)
        {
            return _targetPos;
        }

        // РАБОТАЕТ ТОЛЬКО ДЛЯ ХОДЯЧИХ ЖИВОТНЫХ
        if (!NavMesh.SamplePosition(targetPos, out var navMeshHit, 10,
            1 << NavMesh.GetAreaFromName("Walkable")))
        {
            _targetPos = targetPos;
            _hasTargetPos = true;
            return targetPos;
        }
        else
        {
            _targetPos = navMeshHit.position;
            _hasTargetPos = true;
            return navMeshHit.position;
        }
    }

    /// <summary>
    /// Instantiate places the collar in world space at the origin; the local transform values set
    /// at the end put it on the head bone.
    /// </summary>
    private void SpawnCollarDog(AnimalInfo info)
    {
        GameObject collar = Instantiate(_collarDatabase.GetCollarByBreed(info.Breed).CollarObject, new Vector3(),
            Quaternion.identity, info.AnimalAI.CustomRig.HeadBone.transform);
            
        _randomMaterial = _collarDatabase.GetRandomCollarMaterial(info.Type);

        _collar = collar;
        var skinned = _collar.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (var vary in skinned)
        {
            vary.rootBone = info.Bones.BonesParent;
            // Renderer.materials returns a copy of the array, so the first slot is replaced in the
            // copy and the whole array is written back.
            var materials = vary.materials;
            materials[0] = _randomMaterial;
            vary.materials = materials;
        }
        collar.transform.localPosition = _collarPosition;
        collar.transform.localEulerAngles = _collarRotation;
        collar.transform.localScale = _collarScale;
    }

    /// <summary>
    /// Reuses the suspenders object that already sits on the cat instead of spawning one. It is
    /// activated before the renderer search, since GetComponentsInChildren without includeInactive
    /// skips inactive children.
    /// </summary>
    private void EnableSuspendersCat(AnimalInfo info)
    {
        _collar = ((CatAI) info.AnimalAI).SuspendersObject;
        Material material = _collarDatabase.GetRandomCollarMaterial(info.Type);
        
        _collar.SetActive(true);
        var skinnedMesh = _collar.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var vary in skinnedMesh)
        {
            vary.rootBone = info.Bones.BonesParent;
            var materials = vary.materials;
            materials[0] = material;
            vary.materials = materials;
        }
    }

    /// <summary>
    /// Runs every frame but does work only while a dog is bound. When the timer reaches zero, a new
    /// random interval is drawn and the dog gets a random walk type.
    /// </summary>
    private void HandleDogWalkAnimation()
    {
        //Анимации прогулочного бега
        //Проверки что бы не было ошибок
        if (_dogAI == null)
        {
            return;
        }
        if (_dogAI.Behaviour == null)
        {
            return;
        }
        if (_dogWalkTimer <= 0)
        {
            _dogWalkTimer = UnityEngine.Random.Range(_dogWalkChangeTime.x, _dogWalkChangeTime.y);
            (_dogAI.Behaviour.Animation as DogAnimationController)?.SetRandomWalkType();
        }

        _dogWalkTimer -= Time.deltaTime;
    }

    public override void TakeAnimalFromCarrier(Interactable focusedInteractable)
    {
        focusedInteractable.GetComponent<BaseCarrier>().TryGetAnimalOut();
    }


    /// <summary>
    /// Отправляет текущего животного в машину
    /// </summary>
    public override void UseVehicle(Vehicle vehicle)
    {
        if (vehicle == null)
        {
            return;
        }
        if (!Animal)
        {
            return;
        }
        if (Animal.AnimalInfo.Type != AnimalType.Dog)
        {
            return;
        }

        _signalBus.Fire(new ForceStopAnimalInteractionEvent { AnimalInfo = Animal.AnimalInfo });
        vehicle.SendAnimalInfo(Animal.AnimalInfo);
        UnBind(true);
        Animal = null;
    }
    

    /// <summary>
    /// A new point is computed every call. Example: with _startWalkingDistance 1 and the animal 3
    /// units from the point, it runs at RunningSpeed. A new GoToPoint is issued only while the
    /// animal has no action. Reaching _maxDistance from the player stops its current action, and an
    /// idle dog then checks its leash actions.
    /// </summary>
    protected override void GoToTarget(AnimalBehaviourController animalBehaviour,AnimalAI animalAi)
    {
        var nextPoint = GetSamplePoint() + GetRandomOffset();
        var distance = Vector3.Distance(Animal.transform.position, nextPoint);
        var run = distance > _startWalkingDistance;
        var speed = CalculateSpeed(distance / _maxDistance, animalBehaviour, run);

        if (Animal.CurrentAction == null)
        {
            animalBehaviour.GoToPoint(_startWalkingDistance, run, nextPoint, true, speed);
        }

        if (Vector3.Distance(_player.transform.position, animalBehaviour.transform.position) >= _maxDistance)
        {
            Animal.StopCurrentAction();
            return;
        }
        if (Animal.CurrentAction != null)
        {
            return;
        }
        if (_dogAI == null)
        {
            return;
        }
        _dogAI.CheckLeashActions();
    }

    /// <summary>
    /// An empty leash takes the animal off the table; a bound animal is sent to the table by
    /// coroutine instead.
    /// </summary>
    private void UseSurgeryTable(Interactable table)
    {
        if (Animal == false)
        {
            var surgeryTable = table.GetComponent<SurgeryTable>();
            if (surgeryTable.CurrAnimal)
            {
                TakeAnimalFromStand(surgeryTable.CurrAnimal.AnimalInfo.AnimalAI);
            }
        }
        else
        {
            StartCoroutine(AnimalUseInteractable(table));
        }
    }

    /// <summary>
    /// Dogs are never sent into a carrier.
    /// </summary>
    public override void PassAnimalToCarrier(Interactable carrier)
    {
        if (Animal == false) return;
        
        if (Animal.AnimalInfo.Type == AnimalType.Dog) return;
        
        StartCoroutine(AnimalUseInteractable(carrier));
    }

    /// <summary>
    /// An empty leash takes the animal from the washing place; only a bound dog can be sent there.
    /// </summary>
    private void PassAnimalToWashingPlace(Interactable washingPlace)
    {
        if (Animal == false)
        {
            var _washingPlace = washingPlace.GetComponent<WashingPlace>();
            if (_washingPlace.CurrAnimal)
            {
                TakeAnimalFromStand(_washingPlace.CurrAnimal.AnimalAI);
            }
        }
        else
        {
            if (Animal.AnimalInfo.Type == AnimalType.Dog)
            {
                StartCoroutine(AnimalUseInteractable(washingPlace));
            }
        }
    }

    /// <summary>
    /// An empty leash takes the hut's animal out and binds it. A bound dog is unbound and then
    /// given the hut as a new action; it is held in a local so it can still be reached after
    /// UnBind.
    /// </summary>
    private void UseHut(Interactable focusedInteractable)
    {
        AnimalHut hut = focusedInteractable.GetComponent<AnimalHut>();
        if (Animal == false)
        {
            if (hut.Animal)
            {
                AnimalInfo animal = hut.Animal.AnimalInfo;
                hut.TakeAnimalOut();
                Bind(animal);
            }
        }
        else
        {
            if (Animal.AnimalInfo.Type == AnimalType.Dog)
            {
                AnimalAI animal = Animal;
                UnBind(true);
                animal.StopCurrentAction();
                animal.AddAction(hut);
            }
        }
    }

    /// <summary>
    /// Unlike the hut, any animal type can be sent to a pillow. An animal taken off a pillow first
    /// has its pillow interaction stopped.
    /// </summary>
    private void UsePillow(Interactable focusedInteractable)
    {
        Pillow pillow = focusedInteractable.GetComponent<Pillow>();
        if (Animal == false)
        {
            if (pillow.Animal)
            {
                AnimalInfo animal = pillow.Animal.AnimalInfo;
                pillow.Animal.StopInteraction();
                Bind(animal);
            }
        }
        else
        {
            AnimalAI animal = Animal;
            UnBind(true);
            animal.StopCurrentAction();
            animal.AddAction(pillow);
        }
    }

    private void PassAnimalToPhotoTable(Interactable photoTable)
    {
        if (Animal == false)
        {
            var photoStation = photoTable.GetComponent<PhotoStation>();
            if (photoStation.CurrAnimal)
            {
                TakeAnimalFromStand(photoStation.CurrAnimal.AnimalInfo.AnimalAI);
            }
        }
        else
        {
            StartCoroutine(AnimalUseInteractable(photoTable));
        }
    }

    /// <summary>
    /// _dogAI stays null for non-dogs, so the dog-only paths that check it skip other animals.
    /// Animals other than dogs and cats get no collar.
    /// </summary>
    public override void OnBound(AnimalAI animalAi)
    {
        base.OnBound(animalAi);
        _dogAI = animalAi as DogAI;
        if (animalAi.AnimalInfo.Type == AnimalType.Dog)
        {
            //задание ошейника
            SpawnCollarDog(animalAi.AnimalInfo);
        }
        else if (animalAi.AnimalInfo.Type == AnimalType.Cat)
        {
            //задание подтяжек
            EnableSuspendersCat(animalAi.AnimalInfo);
        }
    }

    /// <summary>
    /// For pillows and huts, the action is allowed only if an animal is bound, the object can take
    /// it, and it may be used manually. Otherwise Use returns early on the forbidden flag, and
    /// blank info is shown.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        Pillow pillow = interactable.GetComponent<Pillow>();
        if (pillow != null)
        {
            if (TryGetInteractionType(interactable.InteractableType, out Interaction pillowInteraction))
            {
                if (this.Animal != null && pillow.CanDoAction(Animal) && pillow.AbleToUseManually(Animal.AnimalInfo))
                {
                    pillowInteraction.ActionForbidden = false;
                    pillowInteraction.SetInfo(TranslationKeys.Click, "");
                }
                else
                {
                    pillowInteraction.ActionForbidden = true;
                    pillowInteraction.SetInfo("", "");
                }
            }
        }

        AnimalHut hut = interactable.GetComponent<AnimalHut>();
        if (hut != null)
        {
            if (TryGetInteractionType(interactable.InteractableType, out Interaction hutInteraction))
            {
                if (this.Animal != null && hut.CanDoAction(Animal) && hut.AbleToUseManually(Animal.AnimalInfo))
                {
                    hutInteraction.ActionForbidden = false;
                    hutInteraction.SetInfo(TranslationKeys.Click, "");
                }
                else
                {
                    hutInteraction.ActionForbidden = true;
                    hutInteraction.SetInfo("", "");
                }
            }
        }
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    #region BIND

    private void UseButton()
    {
        _player.FocusedInteractable().Use();
    }

    /// <summary>
    /// A bound animal is released only inside an allowed location; outside, the Animal check below
    /// makes the call do nothing. A free leash takes the focused animal: VeryBusy animals are
    /// refused, animals on a station are lifted off by tween, and the rest are bound directly.
    /// </summary>
    public override void UseAnimal()
    {
        if (_animalBound && Animal.AnimalInfo.Interaction.InsideAllowedLocation())
        {
            UnBind(false);
            Animal = null;
            return;
        }

        if (Animal != null)
        {
            return;
        }
        if (_player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
        {
            return;
        }
        Animal = _player.FocusedInteractable().GetComponent<AnimalAI>();

        if (Animal.AnimalInfo.Interaction.AnimalState == AnimalState.VeryBusy)
        {
            Animal = null;
            return;
        }

        if (Animal.AnimalInfo.Interaction.IsOnSomeStation)
        {
            TakeAnimalFromStand();
        }
        else
        {
            Bind(Animal.AnimalInfo);
        }
    }

    /// <summary>
    /// A dog gets its normal walk type back and loses its spawned collar. Other animals only have
    /// the collar object hidden, because the cat's suspenders belong to the cat.
    /// </summary>
    public override void UnBind(bool force = false)
    {
        // A bound animal that has been destroyed is still unbound, so the leash state is cleared.
        if (Animal == null && !_animalBound)
        {
            return;
        }

        if (Animal != null && Animal.AnimalInfo.Type == AnimalType.Dog)
        {
            DogAI currentDog = this._dogAI;
            DogAnimationController animationController =
                currentDog.Behaviour.Animation as DogAnimationController;
            animationController.SetWalkType(DogWalkType.Normal);
            Destroy(_collar);
        }
        else
        {
            if (_collar)
            {
                _collar.SetActive(false);
            }
        }
        

        base.UnBind(force);
    }

    private void TakeAnimalFromStand()
    {
        TakeAnimalFromStand(Animal);
    }

    /// <summary>
    /// The player stays blocked for the whole tween: a 0.35 s jump to the hold position, then a 0.5
    /// s move to the player's position at height zero. On completion the station interaction is
    /// stopped before the agent and AI are enabled again and the animal is bound.
    /// </summary>
    private void TakeAnimalFromStand(AnimalAI animal)
    {
        if (!animal)
        {
            return;
        }
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        Sequence sequence = DOTween.Sequence();
        sequence.Append(animal.transform.DOJump(_player.GetHoldPosition(), 0.1f, 1, 0.35f));
        Vector3 playerPos = _player.transform.position;
        Vector3 normalVec = new Vector3(playerPos.x, 0, playerPos.z);
        sequence.Append(animal.transform.DOMove(normalVec, 0.5f));
        sequence.OnComplete((() =>
        {
            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            AnimalInfo animalInfo = animal.AnimalInfo;
            _signalBus.Fire(new ForceStopAnimalInteractionEvent { AnimalInfo = animalInfo });
            animal.Behaviour.ToggleAgent(true);
            animal.EnableAI(true);
            Bind(animalInfo);
            _signalBus.Fire(new AnimalPickedUpEvent { AnimalInfo = animalInfo });
        }));
        sequence.Play();
    }

    #endregion


    /// <summary>
    /// Dropping is refused only while a bound animal is outside its allowed location; an empty
    /// leash can always be dropped.
    /// </summary>
    public override bool AbleToDrop()
    {
        if (Animal != null)
        {
            if (!Animal.AnimalInfo.Interaction.InsideAllowedLocation())
            {
                return false;
            }
        }

        return true;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        UnableToUse = false;
    }

    /// <summary>
    /// Uses Unity's overloaded null check, so a destroyed animal also counts as missing.
    /// </summary>
    public void WhileDogBound()
    {
        if (!_animalBound)
        {
            return;
        }
        
        if (!Animal)
        {
            UnBind();
        }
    }
    

    /// <summary>
    /// Releases the animal without forcing before the base drop runs.
    /// </summary>
    public override void OnDrop()
    {
        UnBind();
        base.OnDrop();
    }

    /// <summary>
    /// Needs a bound animal; Animal is dereferenced with no null check.
    /// </summary>
    public AnimalInfo GetAnimal()
    {
        return Animal.AnimalInfo;
    }
    

    /// <summary>
    /// OnChangeLocation fires only when the location differs from the last one recorded. The record
    /// is not reset on unbind, so a new animal at that same location triggers no call.
    /// </summary>
    public void CheckDogsLocation()
    {
        if (Animal == null)
        {
            return;
        }
        if (_myAnimalsLocation == Animal.AnimalInfo.Interaction.CurrentLocation)
        {
            return;
        }

        _myAnimalsLocation = Animal.AnimalInfo.Interaction.CurrentLocation;
        OnChangeLocation(_myAnimalsLocation);
    }
}
