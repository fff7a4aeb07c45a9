/*
 * Interactable scanner that takes a photo, animates it onto the scan bed, marks it visible on the
 * computer and hands it back. StartScan marks the scanner in use, makes the photo kinematic,
 * tweens it with DOTween and fires the scan animation. StartPlacing, SendToComputer, MovePhoto and
 * RemovePhoto have no callers in this class. RemovePhoto restores physics and pickability and
 * frees the scanner.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;

public class Scanner : Interactable
{
    [Inject] readonly PhotosDatabase _photosDatabase;
    [Inject] readonly AudioClipDataBase _audioClips;

    [SerializeField] Transform _photoPoint;
    [SerializeField] Transform _photoPointOnScanner;
    [SerializeField] AudioSource _audioSrc;

    string _startScan = "Start scan";
    Animator _animator;
    Photo _photo;
    /// <summary>
    /// Works with _moveTiming as a delay: deltaTime is doubled, so the sum reaches 1 after 0.5 s
    /// and the sound plays once.
    /// </summary>
    bool _startPlacingOnScanner;
    Vector3 _firstPhotoPos;
    Quaternion _firstPhotoRot;
    float _moveTiming;

    protected override void Initialize()
    {
        base.Initialize();
        _animator = GetComponent<Animator>();
        _audioSrc.clip = _audioClips.GetAudioClips(SoundID.Scanner)[0];
    }

    private void Update()
    {
        PlacePhotoOnScanner();
    }

    public void StartScan(Photo photo)
    {
        InUse = true;
        _photo = photo;
        _firstPhotoPos = _photo.transform.position;
        _firstPhotoRot = _photo.transform.rotation;
        _photo.transform.DOJump(_photoPointOnScanner.position, 0.3f, 1, 1f);
        // The photo turns half a turn about X relative to the scanner point; RemovePhoto applies
        // the same flip relative to _photoPoint.
        _photo.transform.DORotateQuaternion(_photoPointOnScanner.rotation * Quaternion.Euler(180f, 0, 0), 1f);
        photo.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        _animator.SetTrigger(_startScan);
    }

    private void PlacePhotoOnScanner()
    {
        if (!_startPlacingOnScanner)
            return;

        _moveTiming += Time.deltaTime * 2f;

        if (_moveTiming < 1f)
            return;

        _audioSrc.Play();
        _startPlacingOnScanner = false;
    }

    private void StartPlacing()
    {
        _startPlacingOnScanner = true;
        _moveTiming = 0f;
    }

    private void SendToComputer()
    {
        _photosDatabase.SetVisibleInComputerByKey(_photo.GetPhotoKey(), true);
    }

    private void MovePhoto()
    {
        // Rotation snaps in 0.03 s while the jump takes 1 s.
        _photo.transform.DORotateQuaternion(_photoPoint.rotation, 0.03f);
        _photo.transform.DOJump(_photoPoint.position, 0.3f, 1, 1f);
    }

    private void RemovePhoto()
    {
        _photo.transform.DORotateQuaternion(_photoPoint.rotation * Quaternion.Euler(180f, 0, 0), 1f);
        _photo.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        _photo.Pickable = true;
        InUse = false;
        _photo = null;
    }
}
