/*
 * Plays a timed anger reaction when the player comes near an animal in poor condition, or near any
 * animal while holding a syringe. While either holds and the animal is not asleep, a timer runs up
 * to a random 10 to 19 seconds. After that every frame checks the distance, and a close player
 * restarts the timer, plays the angry sound and fades the Animator's Angry layer in, holds it,
 * then fades it out.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class AnimalAngryPlayerClose : MonoBehaviour
{
    [Inject] private AnimalInfo _animalInfo;
    [Inject] private PlayerHandle _player;

    private float _actualDistance;
    /// <summary>
    /// Compared with a squared distance, so the reach is the square root of 11, about 3.3 units.
    /// </summary>
    private float _minDistance = 11;
    /// <summary>
    /// 25 percent as a fraction, compared with GeneralStatusPercent.
    /// </summary>
    private float _maxGeneralStatusToBeAngry = 25.0f / 100;

    private Transform _playerTransform, _animalTransform;

    private int _layerIndex;
    private float _timer;
    private float _maxTime = 5;

    private void Start()
    {
        _playerTransform = _player.transform;
        _animalTransform = transform;
        _layerIndex = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerIndex("Angry");

        // Replaces the initial 5 seconds.
        RandomMaxTime();
    }

    // Update is called once per frame
    void Update()
    {
        if (_animalInfo.InternalState.GeneralStatusPercent > _maxGeneralStatusToBeAngry
            && !IsPlayerHoldingSyringe())
        {
            // Anger applies when status is at or below the limit, or whenever a syringe is held.
            return;
        }

        if (_animalInfo.AnimalBehaviourController.Animation.Animator.GetBool("Sleep"))
        {
            return;
        }

        AngryProcess();
    }

    private void AngryProcess()
    {
        if (_timer < _maxTime)
        {
            _timer += Time.deltaTime;
            return;
        }

        _actualDistance = (_playerTransform.position - _animalTransform.position).sqrMagnitude;
        // Until the player comes within reach the timer stays full, so the distance is checked
        // every frame.
        if (_actualDistance <= _minDistance)
        {
            _timer = 0;
            RandomMaxTime();
            // The shortest wait, 10 seconds, exceeds the roughly 5 seconds a BeAngry run takes, so
            // runs do not overlap.
            StartCoroutine(BeAngry(4));
            _animalInfo.AnimalBehaviourController.PlayAngrySound();
        }
    }

    private IEnumerator BeAngry(float angryTime)
    {
        float weight = 0;
        while (weight < 1)
        {
            // Weight rises by 2 per second, so each fade takes about half a second.
            weight += Time.deltaTime * 2;
            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, weight);
            yield return null;
        }

        yield return new WaitForSeconds(angryTime);

        while (weight > 0)
        {
            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, weight);
            weight -= Time.deltaTime * 2;
            yield return null;
        }

        // Ends at exactly zero, whatever the last step left.
        _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, 0);

        yield break;
    }

    private void RandomMaxTime()
    {
        // Integer overload, whose upper bound is excluded, so the wait is 10 to 19 seconds.
        _maxTime = Random.Range(10, 20);
    }

    private bool IsPlayerHoldingSyringe()
    {
        if (_player.HeldInteractable() == null)
        {
            return false;
        }

        if (_player.HeldInteractable().GetItemInfo() == null)
        {
            return false;
        }

        if (_player.HeldInteractable().GetItemInfo().ID == ItemID.Medical_Syringe ||
            _player.HeldInteractable().GetItemInfo().ID == ItemID.Medical_SyringeForSample)
        {
            return true;
        }

        return false;
    }
}
