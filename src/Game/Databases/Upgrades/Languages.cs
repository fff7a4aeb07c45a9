/*
 * Values are set explicitly to 1, 2 and 3, so default(Languages) is 0, which matches no named
 * member.
 */
namespace Game.Databases.Upgrades
{
    public enum Languages
    {
        ENGLISH = 1, POLISH = 2, RUS = 3
    }
}
