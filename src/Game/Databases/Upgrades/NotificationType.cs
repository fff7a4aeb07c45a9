/*
 * NewDog is 0 and the default; Text is 1 and NewCat is 2.
 */
namespace Game.Databases.Upgrades
{
    public enum NotificationType
    {
        NewDog,
        Text,
        NewCat
    }
}
