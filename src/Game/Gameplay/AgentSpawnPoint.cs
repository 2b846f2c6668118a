/*
 * Empty abstract SpawnPoint subtype for spawn points meant for agents.
 */
namespace Game.Gameplay
{
    public abstract class AgentSpawnPoint : SpawnPoint { }
}
