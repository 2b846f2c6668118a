/// <summary>
/// Kinds of AI target: none, a waypoint, three visual kinds, or audio.
/// </summary>
public enum AITargetType
{
	None,
	Waypoint,
	Visual_Player,
	Visual_Light,
	Visual_Food,
	Audio
}
