/*
 * Base class for agent weapons. Attack forwards to the OnAttack hook that subclasses override, and
 * initialization caches the AudioSource on the same GameObject for PlaySound to use.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class Weapon : AgentComponent
    {
        protected AudioSource Audio { get; private set; }

        protected virtual void OnAttack()
        {
        }

        public void Attack()
        {
            OnAttack();
        }

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            // Audio stays null if the GameObject has no AudioSource.
            Audio = GetComponent<AudioSource>();
        }

        protected void PlaySound(AudioClip clip, bool isLoop = false)
        {
            Audio.PlayClip(clip, isLoop);
        }
    }
}
