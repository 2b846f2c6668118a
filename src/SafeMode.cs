/// <summary>
/// Safe states Open, Locked and Jammed, with Open as the zero default.
/// </summary>
public enum SafeMode
{
	Open,
	Locked,
	Jammed
}
