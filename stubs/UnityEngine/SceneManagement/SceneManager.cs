// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are built in code by builders the
// start registers.
//
//   SceneManager.RegisterScene(string name, int buildIndex, Action build)
//       registers the builder of a scene. Loading it (LoadScene / LoadSceneAsync, by name or build index):
//       Single mode destroys the objects of every loaded scene except DontDestroyOnLoad ones (OnDisable/OnDestroy,
//       sceneUnloaded fired), creates the scene and makes it active, runs the builder (every GameObject created
//       while it runs belongs to the new scene; their Awake/OnEnable run after the builder returns, in creation
//       order, lower [DefaultExecutionOrder] first), then fires sceneLoaded. Additive mode keeps the other scenes and the active scene.
//   LoadScene called inside a PlayerLoop frame happens at the start of the next frame (as in Unity); outside a
//   frame it happens at once. LoadSceneAsync progresses over frames (progress up to 0.9), then waits for
//   allowSceneActivation, loads, and completes (isDone, progress 1, completed).
//   Before any scene is loaded, objects go to an untitled startup scene (buildIndex -1, no events for it).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps scene registrations by name and build index, every scene created so far keyed by an
    /// increasing handle, and a queue of pending loads that Tick drains at the start of each frame.
    /// Load unloads the other scenes first in Single mode. It then sets s_loading so that objects
    /// made by the registered builder join the new scene, and restores any outer value afterwards.
    /// Only after that does it mark the scene loaded and fire sceneLoaded. Unload destroys the
    /// scene's root objects before it fires sceneUnloaded, and it fires that only for a loaded
    /// scene with a build index of zero or more.
    /// </summary>
    public static class SceneManager
    {
        private sealed class Registration
        {
            public string Name;
            public int BuildIndex;
            public Action Build;
        }

        private sealed class PendingLoad
        {
            public Registration Registration;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public bool Async;
        }

        private static readonly List<Registration> s_registrations = new List<Registration>();
        private static readonly Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
        private static readonly List<PendingLoad> s_pending = new List<PendingLoad>();
        private static int s_nextHandle = 1;
        private static SceneData s_active;
        private static SceneData s_loading;
        private static SceneData s_dontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>The scene new GameObjects join: the one being built, else the active one.</summary>
        internal static SceneData SceneForNewObjects => s_loading ?? Active;

        internal static SceneData DontDestroyOnLoadScene
        {
            get
            {
                if (s_dontDestroyOnLoad == null) s_dontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
                return s_dontDestroyOnLoad;
            }
        }

        private static SceneData Active
        {
            get
            {
                if (s_active == null) s_active = NewScene("", -1);
                return s_active;
            }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            s_registrations.RemoveAll(r => r.Name == name);
            s_registrations.Add(new Registration { Name = name, BuildIndex = buildIndex, Build = build });
        }

        internal static SceneData GetData(int handle) => s_scenes.TryGetValue(handle, out SceneData data) ? data : null;

        public static Scene GetActiveScene() => new Scene(Active.Handle);

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in s_scenes.Values)
            {
                if (data.IsLoaded && data.Name == name) return new Scene(data.Handle);
            }
            return default;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData data in s_scenes.Values)
            {
                if (data.IsLoaded && data.BuildIndex == buildIndex && buildIndex >= 0) return new Scene(data.Handle);
            }
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => QueueOrLoad(Find(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => QueueAsync(Find(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => QueueAsync(Find(sceneBuildIndex), mode);

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        /// <summary>
        /// Unlike Unity, which unloads over later frames and refuses to unload the last loaded
        /// scene, this stub destroys the scene's objects at once, even when it is the only scene,
        /// before it returns.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || !data.IsLoaded) return null;
            bool wasActive = s_active == data;
            Unload(data);
            if (wasActive)
            {
                s_active = null;
                foreach (SceneData other in s_scenes.Values)
                {
                    if (other.IsLoaded && other != s_dontDestroyOnLoad && other.BuildIndex >= 0)
                    {
                        s_active = other;
                        break;
                    }
                }
            }
            return AsyncOperation.Done();
        }

        private static Registration Find(string name)
        {
            Registration r = s_registrations.Find(x => x.Name == name);
            if (r == null) Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return r;
        }

        private static Registration Find(int buildIndex)
        {
            Registration r = s_registrations.Find(x => x.BuildIndex == buildIndex);
            if (r == null) Debug.LogError($"Scene with build index: {buildIndex} couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        private static void QueueOrLoad(Registration registration, LoadSceneMode mode)
        {
            if (registration == null) return;
            if (PlayerLoop.InFrame) s_pending.Add(new PendingLoad { Registration = registration, Mode = mode });
            else Load(registration, mode);
        }

        private static AsyncOperation QueueAsync(Registration registration, LoadSceneMode mode)
        {
            if (registration == null) return null;
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new PendingLoad { Registration = registration, Mode = mode, Operation = op, Async = true });
            return op;
        }

        /// <summary>Called by the PlayerLoop at the start of each frame.</summary>
        internal static void Tick()
        {
            foreach (PendingLoad pending in s_pending.ToArray())
            {
                if (!pending.Async)
                {
                    s_pending.Remove(pending);
                    Load(pending.Registration, pending.Mode);
                    continue;
                }
                AsyncOperation op = pending.Operation;
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                    continue;
                }
                if (!op.allowSceneActivation) continue;
                s_pending.Remove(pending);
                Load(pending.Registration, pending.Mode);
                op.Complete();
                // Unity lets one async load finish per frame.
                break;
            }
        }

        internal static void EndOfFrame()
        {
        }

        private static void Load(Registration registration, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData data in new List<SceneData>(s_scenes.Values))
                {
                    if (data != s_dontDestroyOnLoad && (data.IsLoaded || data == s_active)) Unload(data);
                }
            }
            SceneData scene = NewScene(registration.Name, registration.BuildIndex);
            if (mode == LoadSceneMode.Single || s_active == null || !s_active.IsLoaded) s_active = scene;
            SceneData outer = s_loading;
            s_loading = scene;
            using (PlayerLoop.DeferAwake())
            {
                try
                {
                    registration.Build?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    s_loading = outer;
                }
            }
            scene.IsLoaded = true;
            try
            {
                sceneLoaded?.Invoke(new Scene(scene.Handle), mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Unload(SceneData data)
        {
            foreach (GameObject root in PlayerLoop.RootsOf(data))
            {
                PlayerLoop.DestroyNow(root);
            }
            bool wasLoaded = data.IsLoaded && data.BuildIndex >= 0;
            data.IsLoaded = false;
            if (s_active == data) s_active = null;
            if (wasLoaded)
            {
                try
                {
                    sceneUnloaded?.Invoke(new Scene(data.Handle));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            SceneData data = new SceneData { Handle = s_nextHandle++, Name = name, BuildIndex = buildIndex, IsLoaded = false };
            s_scenes[data.Handle] = data;
            if (name == "DontDestroyOnLoad" || name == "") data.IsLoaded = true;
            return data;
        }

        internal static void Reset()
        {
            s_scenes.Clear();
            s_pending.Clear();
            s_active = null;
            s_loading = null;
            s_dontDestroyOnLoad = null;
        }
    }
}
