/*
 * Turns the IAgentComponent calls an Agent makes into protected virtual hooks. The interface is
 * implemented explicitly, so the calls are reached only through the interface. Owner is set before
 * OnInitialize and cleared only after OnDeinitialize, so every hook can use it.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class AgentComponent : BaseBehaviour, IAgentComponent
    {
        public Agent Owner { get; private set; }
        protected virtual void OnInitialize(Agent agent) { }
        protected virtual void OnSpawn(Agent agent) { }
        protected virtual void OnRespawn(Agent agent) { }
        protected virtual void OnDespawn(Agent agent) { }
        protected virtual void OnDeinitialize(Agent agent) { }
        void IAgentComponent.Initialize(Agent agent)
        {
            Owner = agent;
            OnInitialize(agent);
        }
        void IAgentComponent.Spawn(Agent agent)
        {
            OnSpawn(agent);
        }
        void IAgentComponent.Respawn(Agent agent)
        {
            OnRespawn(agent);
        }
        void IAgentComponent.Despawn(Agent agent)
        {
            OnDespawn(agent);
        }
        void IAgentComponent.Deinitialize(Agent agent)
        {
            OnDeinitialize(agent);
            Owner = null;
        }
    }
}
