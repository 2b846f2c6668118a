namespace Game
{
	/// <summary>
	/// Practice through Hard are 0 to 3. DEBUG is set apart at 99.
	/// </summary>
	public enum EDifficulty
	{
		Practice,
		Easy,
		Normal,
		Hard,
		DEBUG = 99
	}
}
