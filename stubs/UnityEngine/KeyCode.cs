// Stand-in for UnityEngine.KeyCode (Unity engine): key codes of the legacy input, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Space = 32
    }
}
