/*
 * Makes an item flash when the player looks toward it. Every frame while enabled, the Animator's
 * "on" flag is cleared. It is set again only if the object lies within half the player's camera
 * field of view and the cooldown has passed. The director and Animator come from
 * IGameplayObject.Initialize, which must run before updates or the IsEnabled setter use them.
 */
using UnityEngine;

namespace Game.Gameplay
{
    [RequireComponent(typeof(Animator), typeof(Flare))]
    public class AnimatedShiningObject : BaseBehaviour, IGameplayObject
    {
        [SerializeField] private float m_Cooldown = 4f;
        [SerializeField] private bool m_IsManualControl = false;
        [SerializeField] private bool m_IsEnabledDefault = true;
        private GameplayDirector m_Director;
        private Animator m_Animator;
        /// <summary>
        /// Level time after which the next flash may start. It is 0 until the first flash, so the
        /// first look triggers immediately.
        /// </summary>
        private float m_NextActivationTime;
        private bool m_IsInitialized;
        private bool m_IsEnabled = true;
        public bool IsEnabled { get { return m_IsEnabled; } set { SetIsEnabled(value); } }
        public bool IsManualControl { get { return m_IsManualControl; } }
        bool IGameplayObject.IsInitialized { get { return m_IsInitialized; } }
        GameplayDirector IGameplayObject.GameplayDirector { get { return m_Director; } }
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            m_Director = director;
            m_Animator = GetComponentInChildren<Animator>(true);
            IsEnabled = m_IsEnabledDefault;
            m_IsInitialized = true;
        }
        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (!IsEnabled)
            {
                return;
            }
            // Cleared before the checks, so "on" stays true for a single update per activation.
            m_Animator.SetBool("on", false);
            if (!IsPlayerLookingAtObject())
            {
                return;
            }
            float time = Time.timeSinceLevelLoad;
            if (time < m_NextActivationTime)
            {
                return;
            }
            m_Animator.SetBool("on", true);
            // Example: with cooldown 4 and a flash at 10 s, the next flash can start at 14 s at
            // the earliest.
            m_NextActivationTime = time + m_Cooldown;
        }
        private bool IsPlayerLookingAtObject()
        {
            Player player = m_Director.Player;
            if (player == null)
            {
                return false;
            }
            // Angle between the player's forward and the direction to the object, compared with
            // half the camera's vertical field of view. With fieldOfView 60, anything under 30
            // degrees counts as looked at.
            return Vector3.Angle(player.Forward, transform.position - player.Position) < player.Camera.fieldOfView * 0.5f;
        }
        private void SetIsEnabled(bool value)
        {
            m_IsEnabled = value;
            // While the Animator is inactive or disabled, only the stored flag changes. OnUpdate
            // still reads that flag.
            if (!m_Animator.isActiveAndEnabled)
            {
                return;
            }
            if (!value)
            {
                m_Animator.SetBool("on", false);
            }
        }
    }
}
