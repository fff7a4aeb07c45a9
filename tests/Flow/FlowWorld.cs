using System;
using Player;
using UnityEngine;

/// <summary>What the Flow tests add to the started game.</summary>
internal static class FlowWorld
{
    /// <summary>
    /// The scene's T, or (where the start does not place one yet) a T put in the active scene the way Unity loads a
    /// scene object: its serialized references filled, the prefab's serialized fields set by configure first (as the
    /// inspector holds them), injected by the scene's container, then woken.
    /// </summary>
    public static T InScene<T>(Action<T> configure, params Type[] alongside) where T : Component
    {
        T present = TestGame.Find<T>();
        if (present != null)
        {
            return present;
        }
        T prefab = Prefabs.New<T>(typeof(T).Name);
        foreach (Type type in alongside)
        {
            prefab.gameObject.AddComponent(type);
        }
        Placeholders.FillHierarchy(prefab.gameObject);
        configure?.Invoke(prefab);
        return Boot.Resolve<Zenject.DiContainer>().InstantiatePrefab(prefab).GetComponent<T>();
    }
}
