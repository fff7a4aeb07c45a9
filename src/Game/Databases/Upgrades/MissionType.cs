/*
 * Two mission kinds; DogMission is 0, so it is the default.
 */
namespace Game.Databases.Upgrades
{
    public enum MissionType
    {
        DogMission,
        CatMission
    }
}
