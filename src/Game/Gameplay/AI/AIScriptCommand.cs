/*
 * Base class for one step of a scripted AI sequence. Initialize binds a command to its agent once.
 * Each Activate then copies in a data record, resets the finished flag and the countdown, runs the
 * subclass hook and plays the optional sound. Update ticks the countdown, and Deactivate runs the
 * exit hook and marks the command finished.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public abstract class AIScriptCommand
    {
        protected float m_Duration;

        public abstract ECommandType Type { get; }

        public bool IsFinished { get; protected set; }

        public AIScriptCommandData Data { get; private set; }

        protected Agent Owner { get; private set; }

        #region Internal

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate()
        {
        }

        protected virtual void OnUpdate(float deltaTime)
        {
            // A negative Duration turns the countdown off, so only a subclass or Deactivate can
            // finish the command. With a Duration of 2, the command finishes on the first update
            // after about two seconds.
            if (Data.Duration < 0)
                return;

            m_Duration -= Time.deltaTime;
            if (m_Duration <= 0.0f)
                IsFinished = true;
        }

        #endregion

        #region API

        public void Initialize(Agent agent)
        {
            Owner = agent;

            //Navigation
            Owner.NavMeshAgent.updatePosition = true;
            Owner.NavMeshAgent.updateRotation = true;
        }

        public void Activate(AIScriptCommandData data)
        {
            Data = data;

            IsFinished = false;
            m_Duration = Data.Duration;

            OnActivate();

            PlaySound();
        }

        public void Deactivate()
        {
            OnDeactivate();
            IsFinished = true;
        }

        public void Update(float deltaTime)
        {
            OnUpdate(deltaTime);
        }

        #endregion

        private void PlaySound()
        {
            if (Data.Sound == null)
                return;

            // A 3D sound plays from the agent's own AudioSource; any other sound plays on the
            // audio manager's shared Scary source.
            AudioSource audio = Data.Is3DSound ? Owner.Audio : Owner.GameplayDirector.AudioManager.Scary;
            audio.PlayOneShot(Data.Sound);
        }
    }
}
