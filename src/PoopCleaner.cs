/*
 * Base for poop-collecting tools, holding the capacity, count, audio and focused poop shared with
 * subclasses. Use routes to TakePoop, which does nothing here, and PoopAdded fires the clean-up
 * action.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

public class PoopCleaner : Interactable
{
    [SerializeField] protected int _maxPoopsInBag = 2;

    [SerializeField] protected AudioSource _audioSrc;

    [Inject] protected readonly AudioClipDataBase _audioClips;
    [Inject] protected readonly Equipment _equipment;

    protected Poop _focusedPoop;

    /// <summary>
    /// Number of collected piles, incremented by subclasses such as PoopBag.
    /// </summary>
    protected int _poopsInBag = 0;

    protected AbleToThrowOut _throwOut;


    protected virtual void TakePoop()
    {

    }

    public override void Use()
    {
        TakePoop();
    }

    public virtual void PoopAdded()
    {
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.CleanUpPoop });

    }
}
