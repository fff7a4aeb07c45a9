// Stand-in for UnityEngine.Light (Unity engine): keeps its settings; lights nothing.
namespace UnityEngine
{
    /// <summary>
    /// Unity's LightType also has Spot, with value 0.
    /// </summary>
    public enum LightType
    {
        Directional = 1,
        Point = 2,
        Rectangle = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; } = LightShadows.None;
    }
}
