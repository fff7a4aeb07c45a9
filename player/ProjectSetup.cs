using UnityEngine;
using Zenject;

namespace Player
{
    /// <summary>
    /// The project context as Unity's ProjectContext prefab holds it: the installers whose bindings the menu and
    /// the gameplay scenes share, with their ScriptableObject assets (read from Resources/Installers/*.json).
    /// As in Zenject, it runs (installs, injects, initializes) when the first scene's SceneContext asks for it,
    /// so that scene is the active one while the project's IInitializables run.
    /// </summary>
    public static class ProjectSetup
    {
        public static ProjectContext Create()
        {
            ProjectContext context = ProjectContext.Create();

            GameSettingInstaller settings = Asset<GameSettingInstaller>("Installers/Game Settings");
            Prefabs.AnimalIcons(settings.AnimalsFiles);
            CarePrefabs.Diseases(settings.AnimalDiseases);
            context.ScriptableObjectInstallers.Add(settings);
            context.ScriptableObjectInstallers.Add(Asset<DLCInstaller>("Installers/DLCInstaller"));
            context.ScriptableObjectInstallers.Add(Asset<AchievmentsInstaller>("Installers/SteamInstaller"));
            HumanDatabaseInstaller humans = Asset<HumanDatabaseInstaller>("Installers/HumanDatabaseInstaller");
            humans.HumanPortraits._portraitsM = new[] { Prefabs.BlankSprite("Portrait M") };
            humans.HumanPortraits._portraitsW = new[] { Prefabs.BlankSprite("Portrait W") };
            context.ScriptableObjectInstallers.Add(humans);
            context.ScriptableObjectInstallers.Add(Asset<AnimalDatabase>("Installers/AnimalDatabase"));

            ProjectContextInstaller project = context.AddInstaller<ProjectContextInstaller>();
            project.Logger = Prefabs.Logger();
            // The UI sounds share the game's blank placeholder clips.
            project.UIAudioClipDataBase = new UIAudioClipDataBase { GameSoundsCategories = settings.AudioClipDataBase.GameSoundsCategories };
            context.AddInstaller<SaveLoadGameInstaller>();
            // The save managers (project-wide) fire SendNotificationEvent, so the notification signals are project-wide too.
            context.AddInstaller<NotificationsInstaller>();
            ScenesManagerInstaller scenes = context.AddInstaller<ScenesManagerInstaller>();
            Prefabs.SetField(scenes.CustomSceneManager, "_sceneLoader", Prefabs.AsyncSceneLoader());

            Placeholders.FillHierarchy(context.gameObject);
            return context;
        }

        private static T Asset<T>(string path) where T : ScriptableObject
        {
            T asset = Resources.Load<T>(path) ?? ScriptableObject.CreateInstance<T>();
            Placeholders.Fill(asset, null, 0);
            return asset;
        }
    }
}
