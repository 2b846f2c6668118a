namespace Game
{
	/// <summary>
	/// NotSet, 0, is the default before the start screen picks a mode. DEBUG is a scene opened
	/// directly; Unknown is a 'none yet' mark that is never stored.
	/// </summary>
	public enum EGameMode
	{
		NotSet,
		Normal,
		Dark,
		DEBUG,
		Unknown = -1
	}
}
