// Stand-in for the HDRP volume components (Unity HDRP): the parameters the settings code sets, with HDRP's defaults and ranges; no effect is rendered.
namespace UnityEngine.Rendering.HighDefinition
{
    public enum DepthOfFieldMode
    {
        Off = 0,
        Manual = 2
    }

    public sealed class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode>
    {
        public DepthOfFieldModeParameter(DepthOfFieldMode value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class DepthOfField : VolumeComponent
    {
        public DepthOfFieldModeParameter focusMode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public MinFloatParameter nearFocusEnd = new MinFloatParameter(4f, 0f);
        public MinFloatParameter farFocusStart = new MinFloatParameter(10f, 0f);
    }

    public sealed class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public sealed class Fog : VolumeComponent
    {
        public BoolParameter enableVolumetricFog = new BoolParameter(false);
    }

    public sealed class AmbientOcclusion : VolumeComponent
    {
    }

    public sealed class VolumetricClouds : VolumeComponent
    {
    }

    public sealed class MotionBlur : VolumeComponent
    {
    }

    public sealed class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public sealed class Bloom : VolumeComponent
    {
    }

    public sealed class GlobalIllumination : VolumeComponent
    {
    }

    public sealed class HDShadowSettings : VolumeComponent
    {
        public NoInterpMinFloatParameter maxShadowDistance = new NoInterpMinFloatParameter(500f, 0f);
    }

    public sealed class Exposure : VolumeComponent
    {
        public FloatParameter fixedExposure = new FloatParameter(0f);
    }
}
