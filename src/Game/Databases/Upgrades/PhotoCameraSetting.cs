/*
 * Ten camera settings numbered 0 to 9 in order, with Zoom first and Reset last at 9.
 */
namespace Game.Databases.Upgrades
{
    public enum PhotoCameraSetting
    {
        Zoom,
        Roll,
        FocusDistance,
        Aperture,
        Exposure,
        Contrast,
        Saturation,
        Vighette,
        FocusToggle,
        Reset
    }
}
