/// <summary>
/// Style of an attack. AttackAnimation plays the laser sound for LaserBeam and the plasma sound
/// otherwise.
/// </summary>
public enum AttackStyle
{
	Projectile,
	LaserBeam
}
