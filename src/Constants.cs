/*
 * Game-wide constant values, plus extension methods that map the SceneName enum to Unity scene
 * names and test whether a given scene is the active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Constants
{
    public static string GetSceneName(this SceneName name)
    {
        switch (name)
        {
            case SceneName.MainMenu:
                return "Main Menu";
            case SceneName.Main:
                return "Main";
            case SceneName.HorseRiding:
                return "Free Run Horse Map";
            case SceneName.Park:
                return "Free Park DLC";
            case SceneName.Intro:
                return "Intro";
            // Any unmatched enum value logs an error and falls back to the Main scene name, so
            // callers always receive a loadable name.
            default:
                Debug.LogError($"Couldn't find scene with name{name}");
                return "Main";
        }
    }

    /// <summary>
    /// Compares by scene name, so it relies on GetSceneName matching the names of the scenes in the
    /// build.
    /// </summary>
    public static bool CompareToCurrentScene(this SceneName name) =>
        SceneManager.GetActiveScene().name == name.GetSceneName();
        
     public static float BuildGridResolution { get; } = 1.5f;

    public static Vector3 GroundLevel { get; } = new Vector3(0,0,0);
    
    public static string NavMeshWalkableLayer = "Walkable";
    public static string NavMeshDoorConnectionLayer = "DoorConnection";
  
    /// <summary>
    /// The range that state values use.
    /// </summary>
    public static float MinStateValue = 0;
    public static float MaxStateValue = 100;
    /// <summary>
    /// Status levels rise in steps of 1000; StatusLevel5Drop sits 100 below StatusLevel5.
    /// </summary>
    public static float StatusLevel1 = 1000;
    public static float StatusLevel2 = 2000;
    public static float StatusLevel3 = 3000;
    public static float StatusLevel4 = 4000;
    public static float StatusLevel5 = 5000;
    public static float StatusLevel5Drop = 4900;
    
    public static string DirtLayer = "Dirt";
    public static string IgnoreAllLayer = "Ignore All";
    public static string InteractableNoCollision = "InteractableNoCollision";

}
