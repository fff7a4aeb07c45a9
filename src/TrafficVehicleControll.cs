/*
 * Plays vehicle noise with a random pitch and sets its volume from the object's measured speed
 * each frame; unless flagged to persist, it destroys its parent when the first-load signal fires.
 */
using UnityEngine;
using Zenject;

public class TrafficVehicleControll : MonoBehaviour
{
    [Inject]
    private AudioClipDataBase    _clips;
    [Inject]
    private SignalBus    _signalBus;
    
    [SerializeField]
    private bool       _doNotDestroyOnLoad;
    [SerializeField]
    private float       _maxVolume = 0.6f;

    private AudioSource _audio;
    private Vector3     _prevPosition;

    private void OnEnable()
    {
        if(_doNotDestroyOnLoad.Equals(false))
            _signalBus.Subscribe<FirstLoadGameEvent>(DestroyParent);
    }

    private void OnDisable()
    {
        if(_doNotDestroyOnLoad.Equals(false))
            _signalBus.Unsubscribe<FirstLoadGameEvent>(DestroyParent);
    }

    private void Start()
    {
        _prevPosition   = transform.position;
        _audio          = GetComponent<AudioSource>();

        _audio.clip         = _clips.GetClip(SoundID.Vehicle_Noise);
        _audio.pitch        = Random.Range(0.7f, 1.3f);
        _audio.time         = 5;
        _audio.Play();
    }

    private void Update()
    {
        Vector3 speed   = (transform.position - _prevPosition) / Time.deltaTime;
        _prevPosition   = transform.position;

        // Speed is frame displacement over frame time; Lerp clamps its factor, so at the default
        // maximum 5 units per second gives 0.3 and 10 or more gives 0.6.
        _audio.volume   = Mathf.Lerp(0f, _maxVolume, speed.magnitude / 10);
    }

    private void DestroyParent()
    {
        if(_doNotDestroyOnLoad)
            return;

        // Requires a parent transform.
        Destroy(transform.parent.gameObject);
    }
}
