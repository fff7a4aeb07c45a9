/// <summary>
/// A rectangle on the ground (X and Z) that limits the build-mode camera and the player. This
/// global type hides UnityEngine.Bounds wherever the bare name is written; engine bounds are only
/// reached through renderer and collider .bounds.
/// </summary>
public struct Bounds
{
    public float MinX;
    public float MaxX;
    public float MinZ;
    public float MaxZ;
}
