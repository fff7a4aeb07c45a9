/// <summary>
/// Saddle states shown in the UI; RideStatus pairs each state with a sprite.
/// </summary>
public enum SaddleUIStatus
{
    Standing,
    Jump
}
