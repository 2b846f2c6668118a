/// <summary>
/// Three bone control modes, Animated being the zero default, then Ragdoll and RagdollToAnim.
/// </summary>
public enum AIBoneControlType
{
	Animated,
	Ragdoll,
	RagdollToAnim
}
