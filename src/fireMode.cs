/// <summary>
/// Fire modes from none to shotgun; none is the zero default.
/// </summary>
public enum fireMode
{
	none,
	semi,
	auto,
	burst,
	shotgun
}
