/*
 * Plays an ambient clip from this object's AudioSource while the player is within range and not
 * inside the chosen location, and stops it otherwise; the check runs every frame. Start takes the
 * clip from the clip database and sets the source's max distance to the same range used by the
 * check and the gizmo.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class RoomAmbientEffects : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField] private float _maxDistanceToPlayer = 5;
    [SerializeField] private SoundID _ambient;
    [SerializeField] private LocationType _location;
    

    #endregion

    #region Members

    [Inject] private readonly PlayerInfo _player;
    [Inject] private AudioClipDataBase _audioClipDataBase;
    
    private LocationChecker _playerLocation;
    private AudioSource _audioSource;
    
    #endregion

    #region Unity Methods

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _playerLocation = _player.LocationChecker;
        _audioSource.clip = _audioClipDataBase.GetClip(_ambient);
        _audioSource.maxDistance = _maxDistanceToPlayer;
    }

    private void Update()
    {
        PlayAmbientSound();
    }

    #endregion

    #region Custom Methods

    private void PlayAmbientSound()
    {
        // Example: with a range of 5, a player 4 units away and outside the location starts the
        // clip; stepping into the location stops it.
        if (CheckDistanceToPlayer() && !IsPlayerInBuilding())
        {
            // Returning while the clip is playing avoids restarting it every frame.
            if (_audioSource.isPlaying)
            {
                return;
            }

            _audioSource.Play();
        }
        else
        {
            _audioSource.Stop();
        }
    }
    
    private bool CheckDistanceToPlayer()
    {
        return Vector3.Distance(_player.transform.position, transform.position) <= _maxDistanceToPlayer;
    }

    private bool IsPlayerInBuilding()
    {
        // A player with no current location counts as outside.
        if (_playerLocation.Location == null)
            return false;
        return _location == _playerLocation.Location.ThisLocation;
    }

    #endregion
    
    #region Gizmos

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, _maxDistanceToPlayer);
    }
    #endregion
    
}
