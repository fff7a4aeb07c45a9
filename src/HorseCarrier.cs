/*
 * Carrier for horses in a horse van. Use spawns the horse inactive at the animal target, without
 * gravity and facing against the van's forward. TryGetAnimalOut then blocks the player, shows the
 * horse with its AI off and plays the opening. HorseComeOutFromCarrier walks the horse along the
 * configured path points in a DOTween sequence while the player keeps turning toward it, and fits
 * a bridle. When the walk completes, it restores the horse's agent, AI and gravity and lets the
 * van leave.
 */
using System;
using DG.Tweening;
using Unity.Mathematics;
using UnityEngine;

public class HorseCarrier : BaseCarrier
{
    /// <summary>
    /// Points the horse passes in order when leaving; their world positions are read when the walk
    /// starts.
    /// </summary>
    [SerializeField] protected Transform[] _walkDownPath = new Transform[1];
    [SerializeField] private GameObject _horseBridle;
    [SerializeField] private GameObject _horseRampHologram;
    /// <summary>
    /// Duration of the whole walk down the path, in seconds.
    /// </summary>
    [SerializeField] private float _horseLeavingVanTime = 4f;
    /// <summary>
    /// Animation speed forced before the walk's first tween update.
    /// </summary>
    [SerializeField] private float _horseSpeedDuringLeaving = 2f;
    /// <summary>
    /// Maps progress along the walk, from 0 to 1, to an animation speed before the _speedMod scale.
    /// </summary>
    [SerializeField] private AnimationCurve _horseMovementCurve = new AnimationCurve(); 

    /// <summary>
    /// Multiplies the curve's value; for example, a curve value of 1.2 gives a speed of 1.98.
    /// </summary>
    private float _speedMod = 1.65f;

    public Transform[] WalkDownPath => _walkDownPath;
    public GameObject RampHologram => _horseRampHologram;

    public override void TryGetAnimalOut()
    {
        if (_animalInfo == null)
        {
            return;
        }

        // This carrier only takes horses out.
        if (_animalInfo.Type != AnimalType.Horse)
        {
            return;
        }
        
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        GetHorseOut();
    }

    public void TryPutHorseInside(AnimalInfo horse)
    {
        if (horse == null)
        {
            return;
        }

        if (!_possibleAnimalTypes.Contains(horse.Type))
        {
            return;
        }

        if (_animalInfo != null)
        {
            return;
        }
    }
    
    private void GetHorseOut()
    {
        // Agent and AI stay off until the walk's OnComplete turns them back on.
        _animalInfo.AnimalAI.Behaviour.ToggleAgent(false);
        _animalInfo.AnimalAI.EnableAI(false);
        _animalInfo.gameObject.SetActive(true);
        
        _player.LockInteractions();
        
        Vector3 newPosition = _playerPoint.position;
        newPosition.y = _player.transform.position.y;
        
        _locked = true;

        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalTakenIn });
        // Fires both the general AnimalTakenIn, which TakeInController uses to dequeue the record,
        // and the horse-specific HorseTakenIn.
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.HorseTakenIn});
        _signalBus.Fire(new ToggleBlockSaveGameEvent {Lock = true, Reason = BlockSavingReason.HoldingAnimal});
        
        StartAnimation();
        
        ShowInfo();
    }

    protected override void SpawnAnimal()
    {
        base.SpawnAnimal();
        
        if (_thisAnimal == null)
        {
            return;
        }

        _animalInfo = null;
        AnimalType animalType = AnimalType.Horse;
        
        // The type is always Horse and the record's ID indexes HorsesAll; the horse is spawned at
        // the animal target facing against the van's forward.
        _animalInfo = _container.InstantiatePrefab(_animalsDataBase.HorsesAll[_thisAnimal.ID].ModelPrefab, 
            _animalTarget.position, quaternion.LookRotation(-Van.transform.forward, Vector3.up), null).GetComponent<AnimalInfo>();
        _animalInfo.gameObject.SetActive(false);
        _animalInfo.AnimalAI.Behaviour.ToggleAgent(false);
        // Gravity stays off while the horse stands in the van and is turned back on at the end of
        // the walk.
        _animalInfo.GetComponent<Rigidbody>().useGravity = false;
        _animalInfo.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;
        _animal = _animalInfo.gameObject;
        
        InitAnimal(animalType);
    }
    
    /// <summary>
    /// The pose is reset to the animal target facing the van's forward, then turned to face against
    /// it before the walk.
    /// </summary>
    public void HorseComeOutFromCarrier()
    {
        _animalInfo.transform.rotation = Quaternion.LookRotation(Van.transform.forward);
        _animalInfo.transform.position = _animalTarget.position;
        
        _horseRampHologram.SetActive(false);
        
        // World positions of the path points; with PathType.Linear the horse moves in straight
        // lines between them.
        Vector3[] path = new Vector3[WalkDownPath.Length];

        for (int i = 0; i < WalkDownPath.Length; i++)
        {
            path[i] = WalkDownPath[i].position;
        }
        
        _animalInfo.AnimalBehaviourController.Animation.ForceMovementAnimation(_horseSpeedDuringLeaving);
        _animalInfo.transform.rotation = quaternion.LookRotation(-Van.transform.forward, _animalInfo.transform.up);

        // The bridle is instantiated through the container at the horse and fitted at once;
        // OnComplete later calls ForceUseBridle on it.
        BridleHalter bridleHalter = _container.InstantiatePrefab(_horseBridle, _animalInfo.transform.position, Quaternion.identity, null)
            .GetComponent<BridleHalter>();
        bridleHalter.ForcePutOnHorse(_animalInfo);
        
        Sequence horseLeaveCarrierSequence = DOTween.Sequence();
        // OnComplete works on this local copy, so it still reaches the horse if _animalInfo is
        // cleared during the walk; OnUpdate stops its work once _animalInfo is null.
        AnimalInfo tempInfo = _animalInfo;
        
        horseLeaveCarrierSequence.Append(_animalInfo.transform.DOPath(path, _horseLeavingVanTime, PathType.Linear));
        horseLeaveCarrierSequence.OnUpdate(() =>
        {
            if (_animalInfo == null)
            {
                return;
            }
            
            // Speed comes from progress. For example, at 2 s into a 4 s walk the curve is sampled
            // at 0.5 and the result is multiplied by 1.65.
            _animalInfo.AnimalBehaviourController.Animation.ForceMovementAnimation(_horseMovementCurve.Evaluate(horseLeaveCarrierSequence.position / _horseLeavingVanTime) * _speedMod);
            
            // The player turns toward the horse's stomach bone, or toward its left eye bone if
            // there is none; with neither bone the player is not turned.
            Transform stomach = _animalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach);
            if (stomach == null)
            {
                stomach = _animalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeL);
            }

            if (stomach == null)
            {
                return;
            }
            
            _playerInfo.PlayerMovement.RotateTowards(stomach.position, 10f);
        });
        
        horseLeaveCarrierSequence.OnComplete(() =>
        {
            // The carrier locks and AnimalReleased fires. The horse's animation is then stopped
            // and its agent velocity zeroed before its AI resumes.
            _locked = true;
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalReleased });
            
            tempInfo.AnimalBehaviourController.Animation.ForceMovementAnimation(0f);
            tempInfo.AnimalAI.Behaviour.ToggleAgent(true);
            tempInfo.AnimalBehaviourController.GetAgent().velocity = Vector3.zero;
            tempInfo.AnimalAI.EnableAI(true);
            _player.UnlockInteractions();
            _signalBus.Fire(new BlockPlayerEvent(false, this, false));
            tempInfo.GetComponent<Rigidbody>().useGravity = true;
        
            Van.VanCanGo();
            bridleHalter.ForceUseBridle();
            tempInfo = null;
        });
        
        horseLeaveCarrierSequence.Play();
    }

    public override void EnableAnimal()
    {
        // The horse is activated before the empty base hook runs; unlike the cat and dog carrier,
        // nothing hands it to the player.
        _animalInfo.gameObject.SetActive(true);
        base.EnableAnimal();
    }
}
