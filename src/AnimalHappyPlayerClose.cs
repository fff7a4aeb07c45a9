/*
 * Drives the animator's "HappyTail" layer from the player's closeness while the animal's general
 * status is at least 75%. A smoothed value tracks the squared distance to the player. It climbs
 * quickly instead while the player holds the animal, or while the animal sleeps, eats, is on the
 * photo table, or lacks an active agent. The layer weight falls from 1 to 0 as that value rises.
 */
using UnityEngine;
using Zenject;

public class AnimalHappyPlayerClose : MonoBehaviour
{
    [Inject] private AnimalInfo _animalInfo;
    [Inject] private PlayerHandle _player;
    private Vector2 _minDistanceInterval = new(7, 8);
    private float _minGeneralStatusToBeHappy = 0.75f;

    private float _actualDistance;
    private Transform _playerTransform;
    private Transform _animalTransform;
    private int _layerIndex;

    void Start()
    {
        _playerTransform = _player.transform;
        _animalTransform = transform;
        _layerIndex = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerIndex("HappyTail");
    }

    void Update()
    {
        // Below the threshold, the layer is left untouched, so its last weight stays.
        if (_animalInfo.InternalState.GeneralStatusPercent < _minGeneralStatusToBeHappy) return;

        HappyProcess();
    }

    private void HappyProcess()
    {
        if (_player.HeldInteractable() != null && _player.HeldInteractable().gameObject == gameObject ||
        _animalInfo.AnimalBehaviourController.Animation.Animator.GetBool("Sleep") ||
        _animalInfo.AnimalBehaviourController.Animation.Animator.GetBool("Eat") ||
        _animalInfo.Interaction.IsOnModule(ModuleFunctionType.PhotoTable) ||
        _animalInfo.AnimalBehaviourController.GetAgent() == null || !_animalInfo.AnimalBehaviourController.GetAgent().enabled)
        {
            _actualDistance += Time.deltaTime * 30f;
        }
        else
        {
            _actualDistance = Mathf.Lerp(_actualDistance, (_playerTransform.position - _animalTransform.position).sqrMagnitude, Time.deltaTime * 5);
        }

        if (_actualDistance < 0) _actualDistance = 0;
        // Capping just above 15 stops the value from growing without bound while blocked, which
        // keeps the way back down short.
        if (_actualDistance > _minDistanceInterval.x + _minDistanceInterval.y)
            _actualDistance = _minDistanceInterval.x + _minDistanceInterval.y + 1;

        // Weight is Lerp(1, 0, (d - 8) / 7), with t clamped: d of 8 or less gives 1, d = 11.5
        // gives 0.5, and 15 or more gives 0; d is a squared distance.
        _animalInfo.AnimalBehaviourController.Animation.Animator
            .SetLayerWeight(_layerIndex, Mathf.Lerp(1, 0, (_actualDistance - _minDistanceInterval.y) / _minDistanceInterval.x));
    }
}
