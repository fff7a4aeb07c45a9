/*
 * Loads scenes through a new copy of the serialized AsyncSceneLoader and remembers the scene that
 * was last requested. While the manager is initialized, each SaveGameEvent writes that scene into
 * the save data as an int. The SaveGameEvent subscription is added in Initialize and removed in
 * Dispose.
 */
using UnityEngine;
using Zenject;
[System.Serializable]
public class CustomSceneManager : IInitializable, System.IDisposable
{
    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private readonly Logger _logger;

    [SerializeField]
    private AsyncSceneLoader _sceneLoader;
    public SceneName CurrentScene { get; private set; }

    public void Dispose()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(SaveCurrentScene);
    }

    public void Initialize()
    {
        _signalBus.Subscribe<SaveGameEvent>(SaveCurrentScene);
    }

    /// <summary>
    /// Loads scene async with 0 timeScale.
    /// </summary>
    /// 
    /// <param name="name">Scene to load</param>
    /// <param name="onFinishLoading">Methods to run after loading finished</param>
    public void LoadSceneAsync(SceneName name, SimpleEvent onFinishLoading = null)
    {
        // stopping game to prevent the player to move
        Time.timeScale = 0;
         // This is set before loading starts, so a save that fires during the load stores the
         // target scene and not the previous one.
         CurrentScene = name;
        _logger.Log(LogType.Log, "Save Load Game Manager", this, $"Started async loading scene {name}");
        // creating "asyncLoader"
        AsyncSceneLoader loader = GameObject.Instantiate(_sceneLoader.gameObject).GetComponent<AsyncSceneLoader>();
        // The log is added to the caller's callbacks. If onFinishLoading is null, += gives a
        // delegate that holds only this log.
        onFinishLoading += () => _logger.Log(LogType.Log, "Save Load Game Manager", this, $"Loading completed, running new scene");
        loader.LoadScene(Constants.GetSceneName(name), onFinishLoading);
    }

    public void SaveCurrentScene()
    {
        _saveLoadGameManager.SaveData.CurrentScene = (int)CurrentScene;
    }


}
