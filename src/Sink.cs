/*
 * Moves a water bottle into the sink and fills it in timed steps. PassBottleToSink turns the
 * bottle away if one is already stored or anything on the check layer overlaps the sink area.
 * Otherwise it forces the player to drop the bottle, makes it unpickable and kinematic, and tweens
 * it onto the bottle point. When the jump ends, OnEndMove makes it pickable again and either
 * releases a bottle that is already full or starts FillingBottle every half second. Each tick
 * plays water and sound, stops once the bottle is full, missing or held, and otherwise raises the
 * pitch and adds water.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Sink : Interactable
{
    [Inject] private AudioClipDataBase _audioclipsDataBase = null;

    [SerializeField] private Transform _bottlePoint;
    [SerializeField] private float _jumpPower = 0.6f;
    [SerializeField] private ParticleSystem _waterParticle;
    [SerializeField] private BoxCollider _checkItemsBox;
    [SerializeField] private int _fillValue = 20;
    [SerializeField] private LayerMask _checkItemsLayer;
    [SerializeField] private Vector2 _pitch = new Vector2(0.5f, 1.4f);
    [SerializeField] private AudioSource _audio;

    private WaterBottle _bottle;
    private Interactable _bottleInteractable;

    protected override void Initialize()
    {
        base.Initialize();
        _audio.clip = _audioclipsDataBase.GetClip(SoundID.Bottle_filling);
    }

    public void PassBottleToSink(WaterBottle bottle, Interactable bottleInteractable)
    {
        // Only one bottle is handled at a time; the reference is cleared whenever filling ends.
        if (_bottle != null)
            return;
        if (CheckIfSomethingIsInSink())
            return;
        _bottle = bottle;
        _bottleInteractable = bottleInteractable;

        _signalBus.Fire(new ForceToDropObjectEvent
        {
            CheckIfIsInsideCollider = false,
            InstantDrop = true,
            NuteDropSound = true,
            SkipOnDrop = false
        });


        _bottleInteractable.Pickable = false;
        _bottle.Rigidbody.isKinematic = true;
        // Jump and rotation both take 0.5 s, so the bottle lands at the point's pose; only the
        // jump's completion calls OnEndMove.
        Sequence moveObjectSequence = _bottle.transform.DOJump(_bottlePoint.position, _jumpPower, 1, 0.5f);
        _bottle.transform.DORotate(_bottlePoint.rotation.eulerAngles, 0.5f);
        moveObjectSequence.OnComplete(OnEndMove);
    }

    private void OnEndMove()
    {
        _bottleInteractable.Pickable = true;
        _player.GetPlayerFocus().RefreshFocus();

        if (_bottle.WaterAmount >= _bottle.MaxAmount)
        {
            _bottle = null;
            _bottleInteractable = null;
            return;
        }

        // The invoke is by name, so the string must match the method; the first call runs at once,
        // then every 0.5 s until CancelInvoke.
        InvokeRepeating("FillingBottle", 0, 0.5f);
    }

    private void FillingBottle()
    {
        // With a zero frame delta, as when the time scale is 0, the tick does nothing but the
        // repeat stays scheduled.
        if (Time.deltaTime == 0)
            return;

        if (!_waterParticle.isPlaying)
            _waterParticle.Play();
        if (!_audio.isPlaying)
            _audio.Play();

        // A stop path clears both references, so a later PassBottleToSink can accept a new bottle.
        if (_bottle == null || _bottleInteractable == null || _bottle.WaterAmount >= _bottle.MaxAmount)
        {
            _waterParticle.Stop();
            _audio.Stop();
            _bottle = null;
            _bottleInteractable = null;
            CancelInvoke("FillingBottle");
            return;
        }

        if (_bottleInteractable.IsHeld())
        {
            _waterParticle.Stop();
            _audio.Stop();
            _bottle = null;
            _bottleInteractable = null;
            CancelInvoke("FillingBottle");
            return;
        }

        // The pitch is read from the level before this step's fill. The float cast avoids integer
        // division to 0. With _pitch (0.5, 1.4) and 50 of 100, Lerp gives 0.95.
        _audio.pitch = Mathf.Lerp(_pitch.x, _pitch.y, (float) _bottle.WaterAmount / _bottle.MaxAmount);
        _bottle.FillWithWater(_fillValue);
    }

    private bool CheckIfSomethingIsInSink()
    {
        // OverlapBox takes half extents, so the collider's full world size is halved; the box is
        // centred and rotated at the bottle point, not at the collider.
        var extents = _checkItemsBox.bounds.size / 2;
        var hitColliders = Physics.OverlapBox(_bottlePoint.position, extents, _bottlePoint.rotation, _checkItemsLayer);
        if (hitColliders.Length > 0)
            return true;
        return false;
    }
}
