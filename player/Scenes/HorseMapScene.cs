namespace Player.Scenes
{
    /// <summary>
    /// "Free Run Horse Map" (build index 3): the gameplay base, and the HorseSpawner that puts the mounted horse of the
    /// save at its spawn point (saddled and mounted, as saved), and the zone riding back home.
    /// </summary>
    public static class HorseMapScene
    {
        public static void Build()
        {
            SceneKit scene = MainScene.Gameplay();
            DlcPrefabs.HorseMap(scene.Add<HorseSpawner>("Horse Spawner"));
            scene.Run();
        }
    }
}
