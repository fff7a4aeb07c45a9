/*
 * Three weight classes, Light = 0, Medium = 1 and Heavy = 2, so comparing values orders them from
 * lightest to heaviest.
 */
namespace Game.Databases.Upgrades
{
	public enum ItemWeight
	{
		Light,
        Medium,
		Heavy
	}
}
