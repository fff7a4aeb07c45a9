/*
 * Pairs a spawned decoration object with its type. It caches the first SkinnedMeshRenderer found
 * on the object or its children.
 */
using UnityEngine;

public class SpawnedDecorations
{
    public GameObject DecorationObject;
    public DecorationType DecorationType;
    public SkinnedMeshRenderer MeshRenderer;
    public Animator Animator;

    public SpawnedDecorations(GameObject _decorationObject, DecorationType _decorationType)
    {
        DecorationObject = _decorationObject;
        DecorationType = _decorationType;
        MeshRenderer = _decorationObject.GetComponentInChildren<SkinnedMeshRenderer>();
    }
}
