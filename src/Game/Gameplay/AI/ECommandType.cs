namespace Game.Gameplay.AI
{
	/// <summary>
	/// Values are implicit, so reordering or inserting members shifts every later index.
	/// </summary>
	public enum ECommandType
	{
		/// <summary>
		/// Index: 0.
		/// </summary>
		Idle,
		/// <summary>
		/// Index: 1.
		/// </summary>
		WalkTo,
		/// <summary>
		/// Index: 2.
		/// </summary>
		RunTo,
		/// <summary>
		/// Index: 3.
		/// </summary>
		Dead,
		/// <summary>
		/// Index: 4.
		/// </summary>
		Move,
		/// <summary>
		/// Index: 5.
		/// </summary>
		Attack,
		/// <summary>
		/// Index: 6.
		/// </summary>
		Despawn,
		/// <summary>
		/// Index: 7.
		/// </summary>
		SpawnNPC,
		/// <summary>
		/// Index: 8.
		/// </summary>
		Interact,
		/// <summary>
		/// Index: 9.
		/// </summary>
		RotateTo,
		/// <summary>
		/// Index: 10.
		/// </summary>
		DragNPC,
		/// <summary>
		/// Index: 11.
		/// </summary>
		AttackFloor,
		/// <summary>
		/// Index: 12.
		/// </summary>
		AddForce,
		/// <summary>
		/// Index: 13.
		/// </summary>
		Wait,
		/// <summary>
		/// Indices 14 to 17 follow in order.
		/// </summary>
		SpawnDecal,
		ActivateObject,
		DeactivateObject,
		Fear
	}
}
