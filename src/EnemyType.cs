/// <summary>
/// Host.Piece indexes a five-letter string by this value, so order matters.
/// </summary>
public enum EnemyType
{
	Soldier,
	Bomber,
	Sniper,
	Heavy,
	SuperSoldier
}
