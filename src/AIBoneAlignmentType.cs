/// <summary>
/// Bone axis, plain or inverted.
/// </summary>
public enum AIBoneAlignmentType
{
	XAxis,
	YAxis,
	ZAxis,
	XAxisInverted,
	YAxisInverted,
	ZAxisInverted
}
