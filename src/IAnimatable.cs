/// <summary>
/// An object animated together with an animal; told when the shared animation starts and ends.
/// </summary>
public interface IAnimatable
{
    AnimationType AnimationType { get; set; }

    void OnStartAnimation();
    void OnEndAnimation();
}
