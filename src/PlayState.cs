/// <summary>
/// States of play; Playing, Paused and four ways a stage can stop.
/// </summary>
public enum PlayState
{
	Playing,
	Paused,
	ExitReached,
	DataCubeReached,
	AllEnemiesDestroyed,
	PlayerDead
}
