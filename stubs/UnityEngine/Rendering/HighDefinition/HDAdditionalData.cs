// Stand-in for HDRP's per-camera and per-light data and the decal projector (Unity HDRP): keep their settings; render nothing.
namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalCameraData : MonoBehaviour
    {
        public enum AntialiasingMode
        {
            None = 0
        }

        public AntialiasingMode antialiasing = AntialiasingMode.None;
    }

    public class HDAdditionalLightData : MonoBehaviour
    {
    }

    public class DecalProjector : MonoBehaviour
    {
        public Material material { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        public float fadeFactor { get; set; } = 1f;
    }
}
