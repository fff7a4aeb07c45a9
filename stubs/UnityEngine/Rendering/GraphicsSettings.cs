// Stand-in for UnityEngine.Rendering.GraphicsSettings and RenderPipelineAsset (Unity engine): keep the configured pipeline assets.
using System.Collections.Generic;
using UnityEngine.Rendering.HighDefinition;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }

    public abstract class RenderPipelineAsset : ScriptableObject
    {
    }

    public static class GraphicsSettings
    {
        private static RenderPipelineAsset s_default;

        /// <summary>The project's default pipeline; the game is an HDRP project, so a blank HDRP asset.</summary>
        private static RenderPipelineAsset DefaultPipeline
        {
            get
            {
                if (s_default == null)
                {
                    s_default = ScriptableObject.CreateInstance<HDRenderPipelineAsset>();
                    s_default.name = "HDRenderPipelineAsset";
                }
                return s_default;
            }
        }

        /// <summary>The default pipeline followed by the pipeline of each quality level (the default where a level has none), so index = level + 1.</summary>
        public static RenderPipelineAsset[] allConfiguredRenderPipelines
        {
            get
            {
                var result = new List<RenderPipelineAsset> { DefaultPipeline };
                for (int i = 0; i < QualitySettings.count; i++)
                {
                    var pipeline = QualitySettings.GetRenderPipelineAssetAt(i);
                    result.Add(pipeline != null ? pipeline : DefaultPipeline);
                }
                return result.ToArray();
            }
        }
    }
}
