/*
 * Forwards save and load calls to the ISaveLoad component on another GameObject, so this object
 * can take part in saving while its data is handled elsewhere.
 */
using UnityEngine;

/// <summary>
/// Saves and Loads user session.
/// </summary>
public class SaveLoadPass : MonoBehaviour, ISaveLoad
{
    [SerializeField]
    private GameObject _destination;
    private ISaveLoad _destinationSaveLoad;

    private void Awake()
    {
        // Without a destination, or without an ISaveLoad on it, the error is logged and the
        // component disabled. Disabling does not block direct calls, so LoadInfo and PassSaveInfo
        // check _destinationSaveLoad themselves and then do nothing or return an empty
        // SaveLoadInfo.
        if (_destination == null)
        {
            Debug.LogError("There is no object to pass Save/Load info from " + gameObject.name);
            enabled = false;
            return;
        }

        _destinationSaveLoad = _destination.GetComponent<ISaveLoad>();
        if (_destinationSaveLoad == null)
        {
            Debug.LogError("There is no object to pass Save/Load info from " + gameObject.name);
            enabled = false;
            return;
        }
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        if (_destinationSaveLoad == null)
        {
            return;
        }
        _destinationSaveLoad.LoadInfo(saveLoadInfo);
    }

    public SaveLoadInfo PassSaveInfo()
    {
        if (_destinationSaveLoad == null)
        {
            return new SaveLoadInfo();
        }

        SaveLoadInfo saveLoadInfo = _destinationSaveLoad.PassSaveInfo();
        return saveLoadInfo;
    }
}
