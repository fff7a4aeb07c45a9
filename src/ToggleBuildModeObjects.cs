/*
 * Switches objects and colliders on each BuildModeChangedEvent. Entries in the two disable arrays
 * are active only when the mode is Off, and entries in the two enable arrays are active only when
 * it is any other mode.
 */
using UnityEngine;
using Zenject;

public class ToggleBuildModeObjects : MonoBehaviour
{
    [SerializeField] private GameObject[] _disableWhileOn;
    [SerializeField] private Collider[] _disableColliderWhileOn;

    [SerializeField] private GameObject[] _enableWhileOn;
    [SerializeField] private Collider[] _enableColliderWhileOn;

    [Inject] private readonly SignalBus _signalBus = null;

    private void OnEnable()
    {
        // The subscription exists only while enabled, so changes made during a disabled period
        // take effect only on the next event.
        _signalBus.Subscribe<BuildModeChangedEvent>(Toggle);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(Toggle);
    }

    private void Toggle(BuildModeChangedEvent buildModeEvent)
    {
        foreach (var obj in _disableWhileOn)
        {
            // A null entry logs an error naming this object and is skipped, so the rest of the
            // array is still processed.
            if (obj == null)
            {
                Debug.LogError("Missing collider in " + name, gameObject);
                continue;
            }
            
            obj.SetActive(buildModeEvent.Mode == BuildModeState.Off);
        }
        
        foreach (var col in _disableColliderWhileOn)
        {
            if (col == null)
            {
                Debug.LogError("Missing collider in " + name, gameObject);
                continue;
            }
            
            col.enabled = buildModeEvent.Mode == BuildModeState.Off;
        }
        
        foreach (var obj in _enableWhileOn)
        {
            if (obj == null)
            {
                Debug.LogError("Missing collider in " + name, gameObject);
                continue;
            }
            
            obj.SetActive(buildModeEvent.Mode != BuildModeState.Off);
        }
        
        foreach (var col in _enableColliderWhileOn)
        {
            if (col == null)
            {
                Debug.LogError("Missing collider in " + name, gameObject);
                continue;
            }
            
            col.enabled = buildModeEvent.Mode != BuildModeState.Off;
        }
    }
}
