// Stand-in for the Steamworks.NET sample SteamManager (a MonoBehaviour in the global namespace): starts and stops the offline SteamAPI.
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps one instance across scenes; Awake starts the offline SteamAPI, whose Init always succeeds
/// here.
/// </summary>
public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;

    private bool _initialized;

    public static bool Initialized => _instance != null && _instance._initialized;

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
        _initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (_initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    private void OnDestroy()
    {
        if (_instance != this)
        {
            return;
        }

        _instance = null;
        if (_initialized)
        {
            _initialized = false;
            SteamAPI.Shutdown();
        }
    }
}
