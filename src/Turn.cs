/// <summary>
/// Whose turn it is, including the phases while each side's animations play.
/// </summary>
public enum Turn
{
	Player,
	PlayerAnimation,
	AI,
	AIAnimation
}
