/*
 * Plays the engine clip and each frame maps the object's measured speed to the audio source's
 * pitch.
 */
using UnityEngine;
using Zenject;

public class VehicleEngineSound : MonoBehaviour
{
    [Inject]
    private AudioClipDataBase    _clips;

    private AudioSource _audio;
    private Vector3     _prevPosition;

    private void Start()
    {
        _prevPosition   = transform.position;
        _audio          = GetComponent<AudioSource>();

        _audio.clip     = _clips.GetClip(SoundID.Vehicle_Engine);
        _audio.Play();
    }

    private void Update()
    {
        Vector3 speed   = (transform.position - _prevPosition) / Time.deltaTime;
        _prevPosition   = transform.position;

        // Lerp clamps its factor, so pitch stays between 0.4 and 1.4; 5 units per second gives
        // 0.9.
        float pitch     = Mathf.Lerp(0.4f, 1.4f, speed.magnitude / 10);

        // While time is paused the previous pitch is kept.
        if(pitch > 2 || pitch <= 0 || Time.timeScale == 0)
            return;

        pitch           = Mathf.Clamp(pitch, 0.01f, 2f);

        if(float.IsNaN(pitch))
            return;

        _audio.pitch = pitch;
    }
}
