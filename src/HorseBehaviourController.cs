/*
 * Adds horse actions to the shared animal controller: pooping as a timed pile of droppings, plus
 * grass eating and mud rolling, which only toggle animation flags. DoPoop is polled. On the first
 * call it starts the animation and the coroutine, it returns false while dropping is under way,
 * and it returns true once after the coroutine sets _poopDone.
 */
using System.Collections;
using DG.Tweening;
using Knife.HDRPOutline.Core;
using UnityEngine;

public class HorseBehaviourController : AnimalBehaviourController
{
    private HorseAnimationController _horseAnimation;
    private bool                     _isHorsePooping;

    public HorseAnimationController HorseAnimation { get => _horseAnimation; }

    protected override void Start()
    {
        base.Start();

        // _animation is set up by base.Start, so this cast must come after it; a non-horse
        // animation controller leaves HorseAnimation null.
        _horseAnimation = _animation as HorseAnimationController;

        CalculateSafeDistance();
    }

    #region Simulation

    public override bool DoPoop()
    {
        // Completion is reported only once, because the flag is cleared as it is read.
        if (_poopDone)
        {
            _poopDone = false;
            return true;
        }

        // Keeps a second coroutine from starting while one is running.
        if (!_isHorsePooping)
        {
            HorseAnimation.Poop();

            StartCoroutine("HorsePoopCoroutine");
        }

        return false;
    }
    public void HorseStartEatingGrass()
    {
        HorseAnimation.SetEatingGrass(true);
    }
    public void HorseStopEatingGrass()
    {
        HorseAnimation.SetEatingGrass(false);
    }
    private IEnumerator HorsePoopCoroutine()
    {
        // Int Range excludes 15, giving 5 to 14; the <= loop runs one extra time, so 6 to 15
        // drops. The first drop creates the main pile, and each later drop is a single piece
        // attached to it.
        int numberOfPoop = Random.Range(5, 15);
        var horsePoopWait = new WaitForSeconds(0.5f);

        int poopMade = 0;
        _isHorsePooping = true;
        while (poopMade <= numberOfPoop)
        {
            HorsePoopOnce(poopMade != 0);
            poopMade++;

            yield return horsePoopWait;
        }

        if (isActiveAndEnabled)
        {
            // The layer change is started only while this component is active and enabled.
            StartCoroutine(SetLayerForPoop(_tempPoop));
        }

        _isHorsePooping = false;
        _poopDone = true;
        // SetLayerForPoop already holds its own reference, so clearing the field here leaves that
        // coroutine unaffected.
        _tempPoop = null;
    }
    private void HorsePoopOnce(bool single)
    {
        // Each drop is tilted from the spawn point's rotation by a random int offset per axis,
        // from -50 to 49 degrees.
        var spawnRotation =  _poopSpawnPoint.eulerAngles;
        spawnRotation.x += Random.Range(-50, 50);
        spawnRotation.y += Random.Range(-50, 50);
        spawnRotation.z += Random.Range(-50, 50);
        if (!single)
        {
            _tempPoop = Instantiate(_animalSetting.HorsePoop, _poopSpawnPoint.position,
                                       Quaternion.Euler(spawnRotation), null);
            _sound.PlayDefecationSound(0.3f);
            // The main pile grows from zero to a random uniform scale between 1 and 3 over one
            // second.
            _tempPoop.transform.localScale = Vector3.zero;
            _tempPoop.transform.DOScale(Vector3.one * Random.Range(1f, 3f), 1f);
            _tempPoop.GetComponent<Poop>().SetAnimalInfo(_animalInfo);
        }
        else
        {
            var poop = Instantiate(_animalSetting.HorsePoopsSingle[Random.Range(0, _animalSetting.HorsePoopsSingle.Length)],
                                       _poopSpawnPoint.position,
                                       Quaternion.Euler(spawnRotation), 
                                       null);

            _sound.PlayDefecationSound(0.3f);

            poop.transform.localScale *= Random.Range(1f, 3f);
            // Each single piece is parented to the main pile and added to its outline, so it needs
            // the _tempPoop made by the first drop.
            poop.transform.SetParent(_tempPoop.transform);
            _tempPoop.GetComponent<HorsePoop>().AddAdditionalOutline(poop.GetComponent<OutlineObject>());
        }
    }

    public void StartRollingInMud()
    {
        _horseAnimation.SetRollingInMud(true);
    }
    public void StopRollingInMud()
    {
        _horseAnimation.SetRollingInMud(false);
    }
    #endregion
}
