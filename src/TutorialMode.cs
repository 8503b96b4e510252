/// <summary>
/// The tutorial's steps, in order, ending at Complete.
/// </summary>
public enum TutorialMode
{
	Movement,
	HyperJump,
	Enemy,
	Inspection,
	NeutronCannon,
	Complete
}
