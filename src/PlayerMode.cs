/// <summary>
/// JumpAction and MegaAttackAction switch to these modes or back to Normal.
/// </summary>
public enum PlayerMode
{
	Normal,
	Jump,
	MegaAttack
}
