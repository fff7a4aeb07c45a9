// Stand-in for UnityEngine.QualitySettings (Unity engine): keeps the quality level and the settings it is given.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public static class QualitySettings
    {
        private static string[] s_names = { "Ultra", "High", "Medium", "Low", "Very Low", "Custom" };
        private static RenderPipelineAsset[] s_pipelines = new RenderPipelineAsset[s_names.Length];
        private static int s_level = 2;

        public static string[] names
        {
            get => (string[])s_names.Clone();
            set
            {
                s_names = value == null || value.Length == 0 ? new[] { "Default" } : (string[])value.Clone();
                var pipelines = new RenderPipelineAsset[s_names.Length];
                System.Array.Copy(s_pipelines, pipelines, System.Math.Min(s_pipelines.Length, pipelines.Length));
                s_pipelines = pipelines;
                s_level = Mathf.Clamp(s_level, 0, s_names.Length - 1);
            }
        }

        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        /// <summary>The pipeline of the current level (null means the default one).</summary>
        public static RenderPipelineAsset renderPipeline
        {
            get => s_pipelines[s_level];
            set => s_pipelines[s_level] = value;
        }

        public static int count => s_names.Length;

        public static int GetQualityLevel() => s_level;

        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = Mathf.Clamp(index, 0, s_names.Length - 1);

        public static RenderPipelineAsset GetRenderPipelineAssetAt(int index) => s_pipelines[index];

    }
}
