/*
 * Timed effect objects. Activate shows an effect and starts a countdown of m_Lifetime seconds.
 * OnUpdate hides it and sets IsFinished once the countdown drops below zero, which lets
 * EffectManager take it back into its pool. SafeActivate skips a null effect.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public static class GameplayEffectExtensions
    {
        public static void SafeActivate(this GameplayEffect effect)
        {
            if (effect == null)
            {
                return;
            }

            effect.Activate();
        }
    }

    public class GameplayEffect : BaseBehaviour
    {
        [SerializeField] private float m_Lifetime = 1.0f;
        [SerializeField] private int m_PreCacheAmount = 10;

        public bool IsFinished { get; private set; }

        public int PreCacheAmount
        {
            get { return m_PreCacheAmount; }
        }

        private float m_Duration;

        public void Activate()
        {
            SetActive(true);
            m_Duration = m_Lifetime;
            IsFinished = false;
        }

        public void Deactivate()
        {
            SetActive(false);
            IsFinished = true;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // A lifetime of zero or less never expires; such an effect finishes only through
            // Deactivate.
            if (m_Lifetime <= 0.0f)
            {
                return;
            }

            m_Duration -= Time.deltaTime;
            // For example, with a 1 s lifetime at 0.016 s per frame, the duration goes negative on
            // frame 63.
            if (m_Duration >= 0.0f)
            {
                return;
            }

            Deactivate();
        }
    }
}
