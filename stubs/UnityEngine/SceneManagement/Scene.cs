// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (Unity engine): a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1
    }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;

        public LoadSceneParameters(LoadSceneMode mode)
        {
            loadSceneMode = mode;
        }
    }

    /// <summary>The state behind a Scene handle.</summary>
    internal sealed class SceneData
    {
        public int Handle;
        public string Name;
        public int BuildIndex;
        public bool IsLoaded;
    }

    public struct Scene : System.IEquatable<Scene>
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        internal SceneData Data => SceneManager.GetData(_handle);

        public int handle => _handle;

        public string name => Data?.Name;

        public string path => Data == null ? "" : "Assets/Scenes/" + Data.Name + ".unity";

        public int buildIndex => Data?.BuildIndex ?? -1;

        public bool isLoaded => Data != null && Data.IsLoaded;

        public int rootCount => Data == null ? 0 : PlayerLoop.RootsOf(Data).Count;

        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            return data == null ? new GameObject[0] : PlayerLoop.RootsOf(data).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            SceneData data = Data;
            if (data != null) rootGameObjects.AddRange(PlayerLoop.RootsOf(data));
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs._handle == rhs._handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs._handle != rhs._handle;

        public bool Equals(Scene other) => _handle == other._handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => _handle;
        public override string ToString() => name ?? "";
    }
}
