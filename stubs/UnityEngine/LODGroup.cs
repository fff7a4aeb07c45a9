// Stand-in for UnityEngine.LODGroup and LOD (Unity engine): keep the LOD levels; switch nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LOD
    {
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            fadeTransitionWidth = 0f;
            this.renderers = renderers;
        }

        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        // Kept as serializable records so that Instantiate remaps the renderers into the clone.
        [System.Serializable]
        private sealed class Level
        {
            public float screenRelativeTransitionHeight;
            public float fadeTransitionWidth;
            public Renderer[] renderers;
        }

        private List<Level> _levels = new List<Level>();

        public bool enabled { get; set; } = true;

        public LOD[] GetLODs()
        {
            var result = new LOD[_levels.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new LOD(_levels[i].screenRelativeTransitionHeight, _levels[i].renderers ?? new Renderer[0])
                {
                    fadeTransitionWidth = _levels[i].fadeTransitionWidth
                };
            }
            return result;
        }

        public void SetLODs(LOD[] lods)
        {
            _levels = new List<Level>();
            foreach (var lod in lods ?? new LOD[0])
            {
                _levels.Add(new Level
                {
                    screenRelativeTransitionHeight = lod.screenRelativeTransitionHeight,
                    fadeTransitionWidth = lod.fadeTransitionWidth,
                    renderers = lod.renderers == null ? new Renderer[0] : (Renderer[])lod.renderers.Clone()
                });
            }
        }

    }
}
