/// <summary>
/// Host.Piece indexes a four-letter string by the first four values, so order matters.
/// </summary>
public enum ObjectType
{
	Player,
	Obstacle,
	Exit,
	DataCube,
	Enemy
}
