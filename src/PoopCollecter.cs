/*
 * A tool used on a focused Poop to collect a sample. Use disables focus-on-enter, locks
 * interactions and tooltips, and then plays a tween. The spoon jumps to the poop, tilts, shows the
 * collected poop and jumps back. On completion it fires drop and probe events for the poop's
 * animal, destroys itself and releases the locks.
 */
using DG.Tweening;
using UnityEngine;
using VitinariSimulator.AudioEnums;
using Zenject;

public class PoopCollecter : Interactable
{
    [SerializeField] private GameObject _spoonForPoop;
    [SerializeField] private GameObject _collectedPoop;

    private AnimalInfo _animal;

    public override void Use()
    {
        Poop poop = _player.FocusedInteractable() as Poop;
        _animal = poop.GetAnimalInfo();
        // The focus and interaction locks set here last for the whole tween and are released in
        // OnComplete.
        HideInfo();
        OnEndFocus();
        _player.GetPlayerFocus().ToggleOnEnterFunction(false);
        _player.LockInteractions();
        _signalBus.Fire(new LockToolTipsEvent() { Locked = true });

        Sequence seq = DOTween.Sequence();
        // Jumps to 0.1 above the poop with a height of 0.3, one jump, over 0.8 s while tilting -40
        // degrees about X.
        seq.Append(_spoonForPoop.transform.DOJump(poop.transform.position + Vector3.up * 0.1f, 0.3f, 1, 0.8f));
        seq.Join(_spoonForPoop.transform.DORotateQuaternion(_spoonForPoop.transform.rotation * Quaternion.Euler(-40, 0, 0), 0.8f));
        // These rotation targets come from the rotation when Use ran, so this is +20 degrees from
        // the starting pose.
        seq.Append(_spoonForPoop.transform.DORotateQuaternion(_spoonForPoop.transform.rotation * Quaternion.Euler(20, 0, 0), 0.3f));
        seq.AppendCallback(() => _collectedPoop.SetActive(true));
        // The return position is also captured when the sequence is built, so the spoon lands
        // where it started.
        seq.Append(_spoonForPoop.transform.DOJump(_spoonForPoop.transform.position, 0.4f, 1, 0.7f));
        seq.Join(_spoonForPoop.transform.DORotateQuaternion(_spoonForPoop.transform.rotation, 0.7f));
        seq.OnComplete(() =>
        {
            seq.Kill();
            OnSucces();
            // Unity destroys the object at the end of the frame, so the unlock lines after this
            // still run.
            Destroy(gameObject);
            _signalBus.Fire(new LockToolTipsEvent() { Locked = false });
            _player.GetPlayerFocus().ToggleOnEnterFunction(true);
            _player.UnlockInteractions();
        });
    }

    private void OnSucces()
    {
        _signalBus.Fire(new ForceToDropObjectEvent());
        _signalBus.Fire(new GetProbeEvent() { Animal = _animal });
    }
}
