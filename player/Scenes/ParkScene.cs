using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// "Free Park DLC" (build index 4): the gameplay base, ParkInstaller with the ParkBehavior it
    /// finds, the park's terrain, the ParkInitializer bringing the dog taken there, and the zone back home.
    /// </summary>
    public static class ParkScene
    {
        public static void Build()
        {
            SceneKit scene = MainScene.Gameplay();
            scene.Install<ParkInstaller>();
            // One tree for the dog to sniff at (the park's code picks the nearest tree), a few metres from where the
            // player and the dog arrive.
            Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrain.transform.position = new Vector3(-20f, 0f, -20f);
            terrain.terrainData = new TerrainData
            {
                size = new Vector3(40f, 20f, 40f),
                treeInstances = new[] { new TreeInstance { position = new Vector3(0.6f, 0f, 0.6f), widthScale = 1f, heightScale = 1f } }
            };
            scene.Add<ParkBehavior>("Park");
            DlcPrefabs.Park(scene);
            scene.Run();
        }
    }
}
