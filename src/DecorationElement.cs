/*
 * A serializable inspector entry that pairs a decoration prefab with its DLC; reading Prefab logs
 * an error and returns null when no prefab is assigned.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class DecorationElement
{
    [HideInInspector]
    public DLCName DecorationDLC;
    [FormerlySerializedAs("Prefab")] [SerializeField]
    private GameObject _prefab;
    public GameObject Prefab
    {
        get
        {
            if (_prefab == null)
            {
                Debug.LogError("Prefab was not added to decoration");
                return null;
            }
            return _prefab;
        }
    }
}
