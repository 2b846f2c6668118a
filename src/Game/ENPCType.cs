/*
 * Seven NPC kinds, numbered 0 to 6 in declaration order.
 */
namespace Game
{
	public enum ENPCType
	{
		NPCPrisoner,
		NPCButcher,
		NPCMaleFat,
		NPCFemale,
		NPCFemaleRock,
		NPCFemaleHot,
		NPCFemaleFormal
	}
}
