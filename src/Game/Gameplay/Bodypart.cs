/*
 * Part of an agent's body. Initialize stores the owning agent before its hook runs, and
 * ResetToDefault only calls OnReset.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class Bodypart : BaseBehaviour
    {
        public Agent Owner { get; private set; }
        protected virtual void OnInitialize() { }
        protected virtual void OnReset() { }
        public void Initialize(Agent agent)
        {
            Owner = agent;
            OnInitialize();
        }
        public void ResetToDefault()
        {
            OnReset();
        }
    }
}
