/// <summary>
/// Area hits a ring of cells; Line fires along the six directions.
/// </summary>
public enum AttackType
{
	Area,
	Line
}
