// Stand-in for HDRP's per-camera and per-light data and the decal projector (Unity HDRP): keep their settings; render nothing.
namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalCameraData : MonoBehaviour
    {
        public enum AntialiasingMode
        {
            None = 0,
            FastApproximateAntialiasing = 1,
            TemporalAntialiasing = 2,
            SubpixelMorphologicalAntiAliasing = 3
        }

        public enum ClearColorMode
        {
            Sky = 0,
            Color = 1,
            None = 2
        }

        public AntialiasingMode antialiasing = AntialiasingMode.None;
        public ClearColorMode clearColorMode = ClearColorMode.Sky;
        public Color backgroundColorHDR = new Color(0.025f, 0.07f, 0.19f, 0f);
        public bool customRenderingSettings;
        public bool stopNaNs;
        public bool dithering;
        public float volumeLayerMask = 1f;
    }

    public class HDAdditionalLightData : MonoBehaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public bool affectDiffuse { get; set; } = true;
        public bool affectSpecular { get; set; } = true;
        public float shadowDimmer { get; set; } = 1f;
        public float volumetricDimmer { get; set; } = 1f;
        public int shadowResolutionLevel { get; set; }

        public void SetIntensity(float intensity) => this.intensity = intensity;

        public void SetRange(float range) => this.range = range;

        public void SetShadowResolution(int resolution)
        {
        }

        public void EnableShadows(bool enabled)
        {
            var light = GetComponent<Light>();
            if (light != null)
            {
                light.shadows = enabled ? LightShadows.Soft : LightShadows.None;
            }
        }
    }

    public class DecalProjector : MonoBehaviour
    {
        public Material material { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 pivot { get; set; } = new Vector3(0f, 0f, 0.5f);
        public float fadeFactor { get; set; } = 1f;
        public float drawDistance { get; set; } = 1000f;
        public float fadeScale { get; set; } = 0.9f;
        public float startAngleFade { get; set; } = 180f;
        public float endAngleFade { get; set; } = 180f;
        public Vector2 uvScale { get; set; } = Vector2.one;
        public Vector2 uvBias { get; set; } = Vector2.zero;
        public bool affectsTransparency { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
    }
}
