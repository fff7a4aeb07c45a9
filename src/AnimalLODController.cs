/*
 * Keeps an outline drawn only on the LOD level currently being rendered. Start records each LOD's
 * first renderer that carries an OutlineObject, relying on Initialize having fetched the LODGroup.
 * While outlining is enabled, Update runs every frame, matching each outline to its renderer's
 * visibility and applying the stored color; DisableOutline turns them all off.
 */
using System.Collections.Generic;
using Knife.HDRPOutline.Core;
using UnityEngine;
using Zenject;

public class AnimalLODController : MonoBehaviour, IInitializable
{
    public LODGroup LodGroup => _lodGroup;

    private LODGroup _lodGroup;
    private List<RenderersOutline> _outlineObjects = new List<RenderersOutline>();

    private bool _outlineEnabled;
    private Color _currentColor;

    private class RenderersOutline
    {
        public Renderer Renderer;
        public OutlineObject Outline;

        public RenderersOutline(Renderer renderer, OutlineObject outline)
        {
            Renderer = renderer;
            Outline = outline;
        }
    }
    
    public void Initialize()
    {
        _lodGroup = GetComponent<LODGroup>();
    }

    private void Start()
    {
        foreach (var lod in _lodGroup.GetLODs())
        {
            // Only renderer 0 of each LOD is checked; levels without an OutlineObject there get no
            // outline.
            var outline = lod.renderers[0].GetComponent<OutlineObject>();
            if (outline == null)
            {
                continue;
            }
            _outlineObjects.Add(new RenderersOutline(lod.renderers[0], outline));
        }
    }

    private void Update()
    {
        EnableCurrentLODObject();
    }

    /// <summary>
    /// Returns the last, lowest-detail LOD's first renderer when it is a SkinnedMeshRenderer; it
    /// returns null when there are no LODs, the last LOD has no renderers, or that renderer is of
    /// another kind.
    /// </summary>
    public SkinnedMeshRenderer GetLowestDetailLODRenderer()
    {
        var lods = _lodGroup.GetLODs();
            
        if (lods.Length == 0)
        {
            return null;
        }

        if (lods[lods.Length - 1].renderers.Length == 0)
        {
            return null;
        }

        if (lods[lods.Length - 1].renderers[0] as SkinnedMeshRenderer == null)
        {
            return null;
        }
        return lods[lods.Length - 1].renderers[0] as SkinnedMeshRenderer;
    }

    public void EnableCurrentLODObject()
    {
        if (!_outlineEnabled)
        {
            return;
        }

        foreach (var outlineObject in _outlineObjects)
        {
            // Following Renderer.isVisible means a LOD switch moves the outline on the next
            // Update.
            outlineObject.Outline.enabled = outlineObject.Renderer.isVisible;
            if (outlineObject.Renderer.isVisible)
            {
                outlineObject.Outline.Color = _currentColor;
            }
        }
    }

    public void EnableOutline(Color color)
    {
        _outlineEnabled = true;
        // The color is kept so later frames repaint levels that become visible.
        _currentColor = color;

        EnableCurrentLODObject();
    }

    public void DisableOutline()
    {
        _outlineEnabled = false;
        foreach (var outlineObject in _outlineObjects)
        {
            outlineObject.Outline.enabled = false;
        }
    }
}
