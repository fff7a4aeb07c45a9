/*
 * Plays the player's sounds. Footsteps come from PlayPlayerFootStepEvent, collision sounds are
 * called directly, and pickup, drop, interaction and build-mode clips are requested by signals.
 * For a footstep, the ground under the player is probed for a terrain type, the
 * FootstepsController maps it to a SoundID, and the clip is looked up in the AudioClipDataBase and
 * played quietly through the AudioSource. Horse-mount and block events set two flags that mute
 * footsteps and collisions; the signal-driven pickup, drop, interaction and build-mode sounds play
 * regardless.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(SoundPlayer))]
[RequireComponent(typeof(FootstepsController))]
public class PlayerSound : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private AudioClipDataBase _audioClipDataBase;
    [Inject] private Logger _logger;

    [SerializeField] private SoundID _wallHitSound;
    [SerializeField] private SoundID _doorHitSound;
    [SerializeField] private SoundID _treeHitSound;

    private AudioSource _audioSource;
    private SoundPlayer _soundPlayer;
    private FootstepsController _footstepsController;
    private TerrainChecker _terrainChecker = new TerrainChecker();

    /// <summary>
    /// True while the latest HorseMountedEvent carries a non-null mount; footsteps and collision
    /// sounds are suppressed while it is set.
    /// </summary>
    private bool _isPlayerMountedOnHorse;
    private bool _isPlayerBlocked;


    private void OnEnable()
    {
        _signalBus.Subscribe<BuildModeChangedEvent>(PlayerChangedBuildMode);
        _signalBus.Subscribe<PlayPlayerFootStepEvent>(PlayFootStep);

        _signalBus.Subscribe<PlayPickUpEvent>(PlayPickUp);
        _signalBus.Subscribe<PlayDropEvent>(PlayDrop);
        _signalBus.Subscribe<PlayInteractionSoundEvent>(PlayInteraction);

        _signalBus.Subscribe<HorseMountedEvent>(BlockPlayerSounds);
        _signalBus.Subscribe<BlockPlayerEvent>(BlockPlayerSounds);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(PlayerChangedBuildMode);
        _signalBus.Unsubscribe<PlayPlayerFootStepEvent>(PlayFootStep);
        _signalBus.Unsubscribe<PlayPickUpEvent>(PlayPickUp);
        _signalBus.Unsubscribe<PlayDropEvent>(PlayDrop);
        _signalBus.Unsubscribe<PlayInteractionSoundEvent>(PlayInteraction);
        _signalBus.Unsubscribe<HorseMountedEvent>(BlockPlayerSounds);
        _signalBus.Unsubscribe<BlockPlayerEvent>(BlockPlayerSounds);
    }

    private void BlockPlayerSounds(HorseMountedEvent horseMountedEvent)
    {
        _isPlayerMountedOnHorse = horseMountedEvent.Mounted != null;
    }

    private void BlockPlayerSounds(BlockPlayerEvent blockPlayerEvent)
    {
        // Holds only the flag of the latest BlockPlayerEvent, whichever caller sent it.
        _isPlayerBlocked = blockPlayerEvent.Blocked;
    }

    private void Awake()
    {
        _soundPlayer = GetComponent<SoundPlayer>();
        // The AudioSource is not a required component here, so it must be on the same object for
        // the one-shot sounds to play.
        _audioSource = GetComponent<AudioSource>();
        _footstepsController = GetComponent<FootstepsController>();
    }

    public void PlayWallCollision()
    {
        if (!CanPlayerMakeSound())
            return;

        _soundPlayer.Play(1f, 1f, _wallHitSound);
    }

    public void PlayDoorCollision()
    {
        if (!CanPlayerMakeSound())
            return;

        _soundPlayer.Play(1f, 1f, _doorHitSound);
    }

    public void PlayTreeCollision()
    {
        if (!CanPlayerMakeSound())
            return;

        _soundPlayer.PlayOneShot(_treeHitSound);
    }

    private void PlayFootStep()
    {
        if (!CanPlayerMakeSound())
            return;

        TerrainType terrainType = _terrainChecker.GetTerrainType(transform, _footstepsController.GetLayerMask(),
            _footstepsController.IsVerboseDebuggingEnabled());
        
        SoundID soundID = _footstepsController.GetSoundID(terrainType);

        // A terrain mapped to None is treated as silence and returns without logging.
        if (soundID == SoundID.None) // Case soundID == 'None'
            return; 

        AudioClip audioClip = _audioClipDataBase.GetClip(soundID);

        // A missing clip is logged as an error and skipped instead of being passed to PlayOneShot.
        if (audioClip == null)
        {
            _logger.Log(LogType.Error, "Footsteps Collider", this,
                $"NULL audio clip for SoundID \"{soundID}\" (Terrain Type: {terrainType}). Maybe an empty field in GameSettings/AudioClipDataBase?");
            return;
        }

        if (_footstepsController.IsFootstepsDebuggingEnabled())
            Debug.Log($"Player Sounds || Clip: {audioClip.name}, Current SoundID: {soundID}, Current TerrainType: {terrainType}");

        // Footsteps play at 0.3 volume; the other one-shot sounds use the default volume.
        _audioSource.PlayOneShot(audioClip, 0.3f);
    }

    private void PlayPickUp(PlayPickUpEvent myEvent)
    {
        _audioSource.PlayOneShot(_audioClipDataBase.GetClip(myEvent.SoundID));
    }

    private void PlayDrop(PlayDropEvent myEvent)
    {
        _audioSource.PlayOneShot(_audioClipDataBase.GetClip(myEvent.SoundID));
    }

    private void PlayInteraction(PlayInteractionSoundEvent myEvent)
    {
        _audioSource.PlayOneShot(_audioClipDataBase.GetClip(myEvent.SoundID));
    }

    private void PlayerChangedBuildMode(BuildModeChangedEvent myEvent)
    {
        // SoundOff lets a build-mode change happen silently. Otherwise, leaving build mode plays
        // the exit clip and any other state plays the enter clip.
        if (myEvent.SoundOff)
            return;

        if (myEvent.Mode == BuildModeState.Off)
            _audioSource.PlayOneShot(_audioClipDataBase.GetClip(SoundID.UI_Exit_Build_Mode));
        else
            _audioSource.PlayOneShot(_audioClipDataBase.GetClip(SoundID.UI_Enter_Build_Mode));
    }

    private bool CanPlayerMakeSound()
    {
        return !_isPlayerMountedOnHorse && !_isPlayerBlocked;
    }
}
