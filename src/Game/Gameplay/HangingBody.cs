/*
 * Drives an Animator integer parameter named "state" for a hanging body. Idle and Stop store 1 or
 * 0 in m_Param, and LateUpdate writes that value back every frame. A player entering the trigger
 * writes 2, which lasts only until that frame's LateUpdate. Initialize must run first, since it
 * fetches the Animator every state change uses.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class HangingBody : BaseBehaviour, IGameplayObject
    {
        private GameplayDirector m_GameplayDirector;
        private Animator m_Animator;
        /// <summary>
        /// Last value chosen by Idle or Stop; LateUpdate re-applies it each frame, and it starts at
        /// 0.
        /// </summary>
        private int m_Param;
        private bool m_IsInitialized;

        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return m_GameplayDirector; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_GameplayDirector = director;
            m_Animator = GetComponent<Animator>();
            m_IsInitialized = true;
        }

        void IGameplayObject.Deinitialize()
        {
           
        }

        void IGameplayObject.Reset()
        {

        }

        public void Idle()
        {
            SetState(1);
            m_Param = 1;
        }

        public void Stop()
        {
            SetState(0);
            m_Param = 0;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }
            
            // LateUpdate restores m_Param later in the same frame, so this value is only a short
            // pulse.
            SetState(2);
        }

        private void LateUpdate()
        {
            SetState(m_Param);
        }

        private void SetState(int state)
        {
            m_Animator.SetInteger("state",state);
            
        }

    }
}
