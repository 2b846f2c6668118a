/// <summary>
/// Path display options: none, connections only, or full paths.
/// </summary>
public enum PathDisplayMode
{
	None,
	Connections,
	Paths
}
