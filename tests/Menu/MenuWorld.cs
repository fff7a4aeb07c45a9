using UnityEngine;
using UnityEngine.UI;

/// <summary>What the Menu tests do in the scenes: find a shown control by its path and click it.</summary>
internal static class MenuWorld
{
    /// <summary>The T on the active object at that path ("Root/Child/..."), as the player sees it.</summary>
    public static T Get<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        Xunit.Assert.True(go != null, "Nothing shown at " + path);
        return go.GetComponent<T>();
    }

    /// <summary>Clicks the shown Button at that path.</summary>
    public static void Click(string path) => Get<Button>(path).onClick.Invoke();
}
