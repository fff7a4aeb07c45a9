namespace Player.Scenes
{
    /// <summary>
    /// "Free Run Horse Map" (build index 3): the gameplay base, and the HorseSpawner that puts the mounted horse of the
    /// save at its spawn point.
    /// </summary>
    public static class HorseMapScene
    {
        public static void Build()
        {
            SceneKit scene = MainScene.Gameplay();
            scene.Add<HorseSpawner>("Horse Spawner");
            scene.Run();
        }
    }
}
