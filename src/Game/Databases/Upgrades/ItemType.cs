/*
 * Item categories numbered from 0. None is first, so it is also the value of an unset field.
 */
namespace Game.Databases.Upgrades
{
    public enum ItemType
    {
        None,
        Other,
        Medical,
        Toy,
        Food,
        Higiene,
        CleaningTool,
        Decoration,
        Module,
        Accessorie,
        Building,
        Furniture,
        WallModule,
        DecorationModule,
        PictureFrame
    }
}
