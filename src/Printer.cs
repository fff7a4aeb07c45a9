/*
 * Queues photos and prints them one at a time: Update starts a print whenever the queue has
 * entries and no print is in progress. StartPrint spawns the print prefab at the paper point and
 * plays the sound and animation trigger. FinishPrinting then releases it as a pickable physics
 * object, drops the queue head and clears the current photo so the next print can start.
 * FinishPrinting is public and has no caller in this class.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class Printer : MonoBehaviour
{
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly AudioClipDataBase _audioClips;
    [Inject] readonly PlayerHandle _player;

    [SerializeField] GameObject _bigPhoto;
    [SerializeField] Transform _paperPoint;
    [SerializeField] AudioSource _audioSrc;

    string _print = "Print";
    Animator _animator;
    Photo _photo;
    List<PhotoInfo> _photosToPrint = new List<PhotoInfo>();

    private void OnEnable()
    {
        _signalBus.Subscribe<PrintPhotoEvent>(AddPhoto);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PrintPhotoEvent>(AddPhoto);
    }

    private void Start()
    {
        // Uses the first printer clip, so that list must not be empty.
        _audioSrc.clip = _audioClips.GetAudioClips(SoundID.Printer)[0];
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        Print();
    }

    private void Print()
    {
        if (_photosToPrint.Count == 0)
            return;

        // Unity null check; _photo stays set until FinishPrinting, so at most one print runs at a
        // time.
        if (_photo)
            return;

        StartPrint();
    }

    private void StartPrint()
    {
        _audioSrc.Play();
        _photo = Instantiate(_bigPhoto, _paperPoint.position, _paperPoint.rotation, _paperPoint).GetComponent<Photo>();
        _photo.Pickable = false;
        // The queue head stays in place until FinishPrinting removes it.
        _photo.SetPhotoKey(_photosToPrint[0].Key);
        _animator.SetTrigger(_print);
        // Invoke looks the method up by name string, so renaming SetPhotoParent silently breaks
        // this call.
        Invoke("SetPhotoParent", 0.1f);
    }

    private void AddPhoto(PrintPhotoEvent photo)
    {
        _photosToPrint.Add(photo.Photo);
    }

    public void PrintPhoto(PhotoInfo photo)
    {
        // The event path and this direct call feed the same queue.
        _photosToPrint.Add(photo);
    }

    public void SetPhotoParent()
    {
        _photo.transform.SetParent(_paperPoint.transform);
    }

    public void FinishPrinting()
    {
        _photo.Pickable = true;

        // Detached and made non-kinematic so the photo falls under physics.
        _photo.transform.parent = null;

        _photo.gameObject.GetComponent<Rigidbody>().isKinematic = false;

        _photosToPrint.RemoveAt(0);
        _photo.GetComponent<BoxCollider>().enabled = true;

        _photo = null;

        // Focus is refreshed so the player can target the new photo.
        _player.GetPlayerFocus().RefreshFocus();
    }
}
