// Stand-in for HDRP's pipeline asset and settings structs (Unity HDRP): keep the shadow settings the game writes; render nothing.
namespace UnityEngine.Rendering.HighDefinition
{
    public enum ScalableSettingSchemaId
    {
        With3Levels = 0,
        With4Levels = 1
    }

    public class IntScalableSetting
    {
        private readonly int[] _values;

        public IntScalableSetting(int[] values, ScalableSettingSchemaId schemaId)
        {
            _values = values == null ? new int[0] : (int[])values.Clone();
            this.schemaId = schemaId;
        }

        public ScalableSettingSchemaId schemaId { get; }

        public int this[int index] => _values[index];

        public int levelCount => _values.Length;

        public bool TryGet(int index, out int value)
        {
            if (index >= 0 && index < _values.Length)
            {
                value = _values[index];
                return true;
            }
            value = 0;
            return false;
        }
    }

    public struct HDShadowInitParameters
    {
        public int maxShadowRequests;
        public IntScalableSetting shadowResolutionDirectional;
        public IntScalableSetting shadowResolutionPunctual;
        public IntScalableSetting shadowResolutionArea;

        public static HDShadowInitParameters NewDefault() => new HDShadowInitParameters
        {
            maxShadowRequests = 128,
            shadowResolutionDirectional = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels),
            shadowResolutionPunctual = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels),
            shadowResolutionArea = new IntScalableSetting(new[] { 256, 512, 1024, 2048 }, ScalableSettingSchemaId.With4Levels)
        };
    }

    public struct RenderPipelineSettings
    {
        public HDShadowInitParameters hdShadowInitParams;
        public bool supportVolumetrics;
        public bool supportSSAO;
        public bool supportSSGI;
        public bool supportMotionVectors;

        public static RenderPipelineSettings NewDefault() => new RenderPipelineSettings
        {
            hdShadowInitParams = HDShadowInitParameters.NewDefault(),
            supportVolumetrics = true,
            supportSSAO = true,
            supportSSGI = false,
            supportMotionVectors = true
        };
    }

    public class HDRenderPipelineAsset : RenderPipelineAsset
    {
        // The game writes this field by reflection under this exact name.
        [SerializeField] private RenderPipelineSettings m_RenderPipelineSettings = RenderPipelineSettings.NewDefault();

        public RenderPipelineSettings currentPlatformRenderPipelineSettings => m_RenderPipelineSettings;

        public override string renderPipelineShaderTag => "HDRenderPipeline";
    }
}
