// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (Unity engine): a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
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

        public string name => Data?.Name;

        public bool isLoaded => Data != null && Data.IsLoaded;

        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            // An invalid scene gives an empty array here, while Unity throws an ArgumentException.
            return data == null ? new GameObject[0] : PlayerLoop.RootsOf(data).ToArray();
        }

        public bool Equals(Scene other) => _handle == other._handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => _handle;
        public override string ToString() => name ?? "";
    }
}
