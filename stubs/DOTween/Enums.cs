// Stand-in for DOTween's enums and delegates (DG.Tweening): the members the game uses, with DOTween's numeric values.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The eases the game uses. Unset means the default ease (OutQuad for tweens, Linear for sequences).</summary>
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InSine = 2,
        OutQuad = 6,
        InQuart = 11,
        InBack = 26,
        OutBack = 27,
        OutBounce = 30
    }

    public enum UpdateType
    {
        Normal,
        Late,
        Fixed
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear
    }
}
