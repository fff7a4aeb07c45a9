// Stand-in for UnityEngine.Animation and AnimationClip (Unity engine): keeps its clip; animates nothing.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
    }
}
