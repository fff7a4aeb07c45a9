using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// "Free Park DLC" (build index 4): the gameplay base, ParkInstaller with the ParkBehavior it
    /// finds, and the park's terrain.
    /// </summary>
    public static class ParkScene
    {
        public static void Build()
        {
            SceneKit scene = MainScene.Gameplay();
            scene.Install<ParkInstaller>();
            // One tree for the dog to sniff at (the park's code picks the nearest tree).
            Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrain.terrainData = new TerrainData { treeInstances = new[] { new TreeInstance { position = new Vector3(0.5f, 0f, 0.5f), widthScale = 1f, heightScale = 1f } } };
            scene.Add<ParkBehavior>("Park");
            scene.Run();
        }
    }
}
