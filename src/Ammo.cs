/// <summary>
/// Ammo is counted either by Magazines or by Bullets; Magazines is the zero default.
/// </summary>
public enum Ammo
{
	Magazines,
	Bullets
}
