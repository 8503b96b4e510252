/// <summary>
/// The volume channel a VolumeControl belongs to: music or effects.
/// </summary>
public enum AudioPlayerType
{
	BGM,
	Effects
}
