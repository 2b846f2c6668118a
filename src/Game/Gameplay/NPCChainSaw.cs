using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// Keeps a set of child gameplay effects replaying while a weapon is in contact. StartEffect
    /// and StopEffect toggle a flag, and while that flag is set OnUpdate reactivates each effect
    /// that has finished.
    /// </summary>
    public class NPCChainSaw : BaseBehaviour
    {
        private GameplayEffect[] m_Effects;
        private bool m_IsEffectRunning = false;

        public void StartEffect()
        {
            m_IsEffectRunning = true;
            // Effects are switched on when contact starts, and OnUpdate restarts any that have
            // finished.
            SetEffectActive( true );
        }
        
        public void StopEffect()
        {
            // Stopping only clears the flag; effects that are already running are not deactivated,
            // they just stop being restarted.
            m_IsEffectRunning = false;
        }
        
        protected override void OnStart()
        {
            base.OnStart();

            m_Effects = GetComponentsInChildren<GameplayEffect>();
            // Runs once at start; from then on StartEffect switches the effects on.
            SetEffectActive( true );
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if ( !m_IsEffectRunning )
            {
                return;
            }

            for ( int i = 0; i < m_Effects.SafeLength(); ++i )
            {
                GameplayEffect effect = m_Effects[ i ];
                
                // Only effects that report finished are activated again, and effects still running
                // are left alone.
                if ( !effect.IsFinished )
                {
                    continue;
                }
                
                effect.Activate();
            }
        }

        private void SetEffectActive( bool active )
        {
            for ( int i = 0; i < m_Effects.SafeLength(); ++i )
            {
                m_Effects[ i ].SetActive( active );
            }
        }
    }
}
