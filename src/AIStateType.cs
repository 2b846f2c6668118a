/// <summary>
/// Lists AI behaviour states; None is zero, so unset fields default to it.
/// </summary>
public enum AIStateType {
	None,
	Idle,
	Alerted,
	Patrol,
	Attack,
	Feeding,
	Pursuit,
	Dead,
	TargetLost,
	Taunt
}
