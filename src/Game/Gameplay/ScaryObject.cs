/*
 * Base class for scripted scares that the gameplay director initializes, resets and deinitializes
 * through IGameplayObject. A scare fires when a collider tagged Player enters one of its child
 * Trigger components or when Activate is called directly, and either way ScaryManager must allow
 * it. Each activation counts toward a limit drawn at initialization, starts a duration timer
 * counted down in Update, plays a sound, and can start the player's breathing and camera shake.
 * Subclasses add behaviour through the virtual On hooks and must report IsRunning.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public abstract class ScaryObject : BaseBehaviour, IGameplayObject
    {

        /// <summary>
        /// Subclasses report whether their effect is still under way; while true, IsActivationReady
        /// is false.
        /// </summary>
        public abstract bool IsRunning { get; }

        public enum EActivationType
        {
            Immediate,
            Often,
            Normal,
            Rare,
            Once
        }

        [SerializeField]
        private EActivationType m_ActivationType;
        public EActivationType ActivationType { get { return m_ActivationType; } }

        [System.Serializable]
        public class EnemyCondition
        {
            public bool IsDifferentFloor;
            public bool TeleportEnemy;
            public bool CleanTarget;
            public float MinDistance;
        }

        [SerializeField]
        private EnemyCondition m_EnemyCondition;

        /// <summary>
        /// The activation limit is drawn from this range; a drawn 0 means no limit.
        /// </summary>
        [Space]
        [SerializeField]
        private IntRange m_Activations;
        /// <summary>
        /// Seconds an activation lasts for IsExpired; zero or less means it never expires.
        /// </summary>
        [SerializeField]
        private float m_Duration;

        public GameplayDirector GameplayDirector { get; private set; }

        /// <summary>
        /// Distance band around this object, tested by IsInRange and drawn as gizmo spheres when
        /// there are no triggers.
        /// </summary>
        [SerializeField]
        private FloatRange m_Range;
        public FloatRange Range { get { return m_Range; } }

        /// <summary>
        /// The conditions to activate the scary action
        /// </summary>
        public EnemyCondition EnemyConditions { get { return m_EnemyCondition; } }

        /// <summary>
        /// True when child Trigger components were found at initialization.
        /// </summary>
        public bool IsSelfActivation { get { return m_Triggers.SafeLength() > 0; } }

        public bool IsActivationReady { get { return GetIsActivationReady(); } }

        /// <summary>
        /// Also true before the first activation and right after Deactivate. Example: with a
        /// duration of 5, it turns true 5 seconds of Update after Activate.
        /// </summary>
        public bool IsExpired { get { return m_Duration > 0 && m_RemainingTime <= 0; } }

        [Header("Look At")]
        [SerializeField]
        private Transform m_LookAt;
        /// <summary>
        /// Widens the IsLookingAtPoint cone; see there.
        /// </summary>
        [SerializeField]
        private bool m_IsDirectionOnly;

        [Header("Sound")]
        [SerializeField]
        private AudioClip m_ActivationSound;
        /// <summary>
        /// Seconds; zero or less plays the sound at once.
        /// </summary>
        [SerializeField]
        private float m_SoundDelay;

        [Header("Player")]
        [SerializeField]
        private PlayerBreathing m_Breathing;
        [SerializeField]
        private PlayerCameraShake m_CameraShake;

        /// <summary>
        /// A Duration of 0 disables the effect, and a negative value reuses the scare's own
        /// duration; PlayerCameraShake works the same way.
        /// </summary>
        [System.Serializable]
        public class PlayerBreathing
        {
            public float Duration;
            public float Delay;
        }

        [System.Serializable]
        public class PlayerCameraShake
        {
            public float Duration;
            public float Delay;
        }

        /// <summary>
        /// Set to int.MaxValue when the drawn limit is 0.
        /// </summary>
        private int m_MaxActivations;
        private int m_CurrentActivations;

        private float m_RemainingTime;

        private Trigger[] m_Triggers;

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnDeinitialize()
        {

        }

        protected virtual void OnActivate(Collider player)
        {

        }

        protected virtual void OnDeactivate()
        {

        }

        protected virtual void OnReset()
        {
        }

        /// <summary>
        /// Ready only while enabled, looked at, not running and under the activation limit.
        /// Activate does not read this itself; it relies on ScaryManager.CanActivate.
        /// </summary>
        protected virtual bool GetIsActivationReady()
        {
            return isActiveAndEnabled && IsLookingAtPoint() && !IsRunning && m_CurrentActivations < m_MaxActivations;
        }

        /// <summary>
        /// Returns false with no side effects when the manager refuses. Otherwise it counts the
        /// activation, restarts the timer, runs OnActivate, then the sound and player effects, and
        /// returns true.
        /// </summary>
        public bool Activate(Collider collider = null)
        {

            if (!GameplayDirector.ScaryManager.CanActivate(this))
            {
                return false;
            }

            ++m_CurrentActivations;
            m_RemainingTime = m_Duration;

            OnActivate(collider);

            var audio = GameplayDirector.AudioManager.Scary;
            if (m_SoundDelay <= 0)
            {
                audio.PlayOneShot(m_ActivationSound);
            }
            else
            {
                // Delayed play goes through the source's clip slot, replacing whatever clip it
                // held.
                audio.clip = m_ActivationSound;
                audio.PlayDelayed(m_SoundDelay);
            }

            if (m_Breathing.Duration != 0)
            {
                // Example: Duration -1 with a scare duration of 5 breathes for 5 s; Duration 3
                // breathes for 3 s.
                float duration = m_Breathing.Duration <= 0 ? m_Duration : m_Breathing.Duration;
                GameplayDirector.Player.StartBreathing(duration, m_Breathing.Delay);
            }

            if (m_CameraShake.Duration != 0)
            {
                var duration = m_CameraShake.Duration <= 0 ? m_Duration : m_CameraShake.Duration;
                GameplayDirector.Player.StartCameraShake(duration, m_CameraShake.Delay);
            }

            return true;
        }

        /// <summary>
        /// Zeroes the timer so IsExpired turns true, then lets the subclass stop its effect.
        /// </summary>
        public void Deactivate()
        {
            m_RemainingTime = 0;
            OnDeactivate();
        }

        /// <summary>
        /// Distance from the target to this object, checked against m_Range.
        /// </summary>
        public bool IsInRange(Vector3 targetPosition)
        {
            return m_Range.IsInRange(Vector3.Distance(targetPosition, Position));
        }

        #region IGameplayObject interface
        /// <summary>
        /// Counts as initialized once a director has been assigned.
        /// </summary>
        bool IGameplayObject.IsInitialized { get { return GameplayDirector != null; } }

        GameplayDirector IGameplayObject.GameplayDirector { get { return GameplayDirector; } }

        /// <summary>
        /// Triggers are collected before OnInitialize and subscribed after it, so subclasses can
        /// read m_Triggers during setup while no trigger event is yet wired.
        /// </summary>
        void IGameplayObject.Initialize(GameplayDirector director)
        {
            GameplayDirector = director;

            m_Triggers = GetComponentsInChildren<Trigger>();

            // The limit is drawn once per initialization. IGameplayObject.Reset neither redraws it
            // nor clears the count.
            m_MaxActivations = m_Activations.GetValue();
            m_MaxActivations = m_MaxActivations != 0 ? m_MaxActivations : int.MaxValue;
            m_CurrentActivations = 0;

            OnInitialize();

            RegisterTriggers();

        }

        void IGameplayObject.Reset()
        {
            OnReset();
        }

        /// <summary>
        /// Subclass cleanup runs before the triggers are unsubscribed.
        /// </summary>
        void IGameplayObject.Deinitialize()
        {
            OnDeinitialize();

            UnregisterTriggers();
        }
        #endregion

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // The countdown stops at or below zero.
            if (m_RemainingTime <= 0)
            {
                return;
            }

            m_RemainingTime -= Time.deltaTime;
        }

        /// <summary>
        /// Only colliders tagged "Player" activate, and the trigger records an activation only when
        /// Activate succeeded.
        /// </summary>
        protected virtual void OnTriggerActivatorEnter(Trigger trigger, Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            if (!Activate(other))
            {
                return;
            }

            trigger.AddActivation();
        }

        private void RegisterTriggers()
        {
            for (int i = 0, iMax = m_Triggers.SafeLength(); i < iMax; ++i)
            {
                m_Triggers[i].Enter += OnTriggerActivatorEnter;
            }
        }

        private void UnregisterTriggers()
        {
            for (int i = 0, iMax = m_Triggers.SafeLength(); i < iMax; ++i)
            {
                m_Triggers[i].Enter -= OnTriggerActivatorEnter;
            }
        }

        /// <summary>
        /// With no look target this always counts as looked at. Otherwise it compares the camera's
        /// To2D forward with the To2D direction to the target: the dot product must be at least 0.7
        /// (about 45.6°) normally, or 0.5 (60°) with m_IsDirectionOnly.
        /// </summary>
        private bool IsLookingAtPoint()
        {
            if (m_LookAt == null)
            {
                return true;
            }

            var cam = GameplayDirector.Player.Camera;
            var camPos = cam.transform.position;
            var camForward = cam.transform.forward;

            var lookAtPos = m_LookAt.position;


            var dirPointObject = lookAtPos.To2D() - camPos.To2D();

            var dot = Vector3.Dot(camForward.To2D().normalized, dirPointObject.normalized);

            var minDot = m_IsDirectionOnly ? .5f : .7f;

            return dot >= minDot;
        }

        /// <summary>
        /// Red at half alpha normally, magenta at 0.8 alpha when selected.
        /// </summary>
        private void OnDrawGizmos()
        {
            DrawGizmos(new Color(Color.red.r, Color.red.g, Color.red.b, .5f));
        }

        private void OnDrawGizmosSelected()
        {
            DrawGizmos(new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, .8f));
        }

        /// <summary>
        /// Draws the icon and a line from each trigger to this object, range spheres only when
        /// there are no triggers, and an arrow toward the look target.
        /// </summary>
        private void DrawGizmos(Color color)
        {
            Gizmos.color = color;
            Gizmos.DrawIcon(transform.position, "ghost.png", true);

            int triggerCount = m_Triggers.SafeLength();
            for (int i = 0; i < triggerCount; ++i)
            {
                var trigger = m_Triggers[i];
                if (trigger == null)
                {
                    continue;
                }

                Gizmos.DrawLine(trigger.Position, Position);
            }

            if (transform == null)
            {
                return;
            }

            if (triggerCount == 0)
            {
                Gizmos.DrawWireSphere(transform.position, m_Range.Min);
                Gizmos.DrawWireSphere(transform.position, m_Range.Max);
            }

            if (m_LookAt != null)
            {
                GizmoUtils.DrawArrowForGizmo(Position, m_LookAt.position - Position, 0.25f, 20f);
            }

        }

    }
}
