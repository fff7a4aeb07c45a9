// Stand-in for UnityEngine.QualitySettings (Unity engine): keeps the quality level and the settings it is given.
using UnityEngine.Rendering;

namespace UnityEngine
{

    public static class QualitySettings
    {
        private static string[] s_names = { "Ultra", "High", "Medium", "Low", "Very Low", "Custom" };
        private static RenderPipelineAsset[] s_pipelines = new RenderPipelineAsset[s_names.Length];
        private static int s_level = 2;

        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;

        public static int count => s_names.Length;

        public static int GetQualityLevel() => s_level;

        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

        /// <summary>
        /// applyExpensiveChanges is ignored here; Unity uses it to decide whether costly changes
        /// such as anti-aliasing are applied.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = Mathf.Clamp(index, 0, s_names.Length - 1);

        public static RenderPipelineAsset GetRenderPipelineAssetAt(int index) => s_pipelines[index];

    }
}
