/// <summary>
/// Two aim modes, Simple and Sniper, with Simple as the zero default.
/// </summary>
public enum Aim
{
	Simple,
	Sniper
}
