/// <summary>
/// Lists item categories; NONE is zero, the default for unassigned values.
/// </summary>
public enum ItemType {
	NONE,
	Firegun,
	Melee,
	Ammo,
	Flashlight,
	FlashlightBatteries,
	DigitalCamera,
	Medikit,
	Eatable,
	Key,
	OnlyExamination
}
