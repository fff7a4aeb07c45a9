/*
 * Serializable holder for one animal's model prefab, set in Unity's inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Animal {
    public GameObject ModelPrefab;

}
