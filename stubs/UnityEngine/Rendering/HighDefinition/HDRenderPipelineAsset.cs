// Stand-in for HDRP's pipeline asset and settings structs (Unity HDRP): keep the shadow settings the game writes; render nothing.
namespace UnityEngine.Rendering.HighDefinition
{
    public enum ScalableSettingSchemaId
    {
        With4Levels = 1
    }

    public class IntScalableSetting
    {
        public IntScalableSetting(int[] values, ScalableSettingSchemaId schemaId)
        {
            this.schemaId = schemaId;
        }

        public ScalableSettingSchemaId schemaId { get; }
    }

    public struct HDShadowInitParameters
    {
        public IntScalableSetting shadowResolutionDirectional;
        public IntScalableSetting shadowResolutionPunctual;
        public IntScalableSetting shadowResolutionArea;

        public static HDShadowInitParameters NewDefault() => new HDShadowInitParameters
        {
            shadowResolutionDirectional = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels),
            shadowResolutionPunctual = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels),
            shadowResolutionArea = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels)
        };
    }

    public struct RenderPipelineSettings
    {
        public HDShadowInitParameters hdShadowInitParams;

        public static RenderPipelineSettings NewDefault() => new RenderPipelineSettings
        {
            hdShadowInitParams = HDShadowInitParameters.NewDefault()
        };
    }

    public class HDRenderPipelineAsset : RenderPipelineAsset
    {
        // The game writes this field by reflection under this exact name.
        [SerializeField] private RenderPipelineSettings m_RenderPipelineSettings = RenderPipelineSettings.NewDefault();

        public RenderPipelineSettings currentPlatformRenderPipelineSettings => m_RenderPipelineSettings;
    }
}
