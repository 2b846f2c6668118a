namespace Game
{
	/// <summary>
	/// NotSet, 0, is the default before the start screen picks a mode.
	/// </summary>
	public enum EGameMode
	{
		NotSet,
		Normal,
		Dark
	}
}
