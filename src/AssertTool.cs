/*
 * Holds assertion helpers marked Conditional, so their calls are compiled only when the named
 * symbol is defined. The shown methods log a message or do nothing and never inspect their
 * arguments.
 */
using System.Diagnostics;
using UnityEngine;
 
public static class AssertTool
{
    [Conditional("UNITY_EDITOR")]
    public static void IsNotNull<T, N>(ref T value, N caller) where T : class
    {
        UnityEngine.Debug.Log("[Conditional(UNITY_EDITOR)]" + "Checking Assert");
    }

    [Conditional("UNITY_ASSERTIONS")]
    public static void CheckUnityAssertionConditional()
    {

        UnityEngine.Debug.Log("[Conditional(UNITY_ASSERTIONS)]" + "Checking Assert");
    }

    /// <summary>
    /// An extension method with an empty body, so its calls have no effect even in the editor.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void IsNotEqual<T, N>(this T value, T comparingValue, N caller) where T : class
    {
    }
}
