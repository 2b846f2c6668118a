namespace Game
{
	/// <summary>
	/// Practice through Nightmare are 0 to 4, easiest to hardest (DifficultyControlledItem
	/// compares them). DEBUG is set apart at 99. Dark is Dark mode's default difficulty, the Hard
	/// entry: the options list picks entry 2 for Dark mode and the gamepad view has a Hard toggle
	/// but none for Dark.
	/// </summary>
	public enum EDifficulty
	{
		Practice,
		Easy,
		Normal,
		Hard,
		Nightmare,
		DEBUG = 99,
		Dark = Hard
	}
}
