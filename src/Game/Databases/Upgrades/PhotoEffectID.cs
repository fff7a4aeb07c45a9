/*
 * None is 0, Old is 1 and Paint is 2, and each FrameN is N + 2, so Frame19 is 21.
 */
namespace Game.Databases.Upgrades
{
    public enum PhotoEffectID
    {
        None, Old, Paint, Frame1, Frame2, Frame3, Frame4, Frame5, Frame6, Frame7,
        Frame8, Frame9, Frame10, Frame11, Frame12, Frame13, Frame14, Frame15,
        Frame16, Frame17, Frame18, Frame19
    }
}
