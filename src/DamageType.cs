/// <summary>
/// Damage modes: on entering, constant, or instant kill; DamageOnEnter is zero.
/// </summary>
public enum DamageType
{
	DamageOnEnter,
	ConstantDamage,
	InstaKill
}
