/*
 * Base for characters in the gameplay scene. Initialize caches the Unity components once and
 * gathers every IAgentComponent in the children. Spawn, respawn, despawn and deinitialize are
 * forwarded to those components before the agent's own virtual hooks run. Subclasses supply Health
 * and override the On* hooks, because TakeDamage, Attack and Taunt only forward to them.
 * Initialize must run before Spawn, Despawn or Kill, since these use the component list and the
 * cached references it fills.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace Game.Gameplay
{
    public abstract class Agent : BaseBehaviour
    {
        /// <summary>
        /// Clips from which Kill picks one at random for the death sound, unless the kill is
        /// silent.
        /// </summary>
        [SerializeField] private SoundData m_DeathSounds;
        private List<IAgentComponent> m_Components = new List<IAgentComponent>();
        public bool IsInitialized { get; private set; }
        public GameplayDirector GameplayDirector { get; private set; }
        public SpawnPoint SpawnPoint { get; private set; }
        /// <summary>
        /// Alive means health strictly above zero, so zero or negative health counts as dead and
        /// makes Kill do nothing.
        /// </summary>
        public bool IsAlive
        {
            get { return Health > 0f; }
        }
        public bool IsSpawnedAndReady
        {
            get { return GetIsSpawnedAndReady(); }
        }
        public Animator Animator { get; private set; }
        public NavMeshAgent NavMeshAgent { get; private set; }
        public AudioSource Audio { get; private set; }
        public Ragdoll Ragdoll { get; private set; }
        protected List<IAgentComponent> Components
        {
            get { return m_Components; }
        }
        public abstract float Health { get; }
        public virtual float Speed
        {
            get { return 0f; }
        }
        protected bool IsSpawned { get; private set; }
        protected virtual void ResetAgent() { }
        protected virtual void OnInitialized() { }
        protected virtual void OnTakeDamage(float damage) { }
        protected virtual void OnAttack() { }
        protected virtual void OnTaunt(int type) { }
        protected virtual void OnRespawn(SpawnPoint spawnPoint) { }
        protected virtual void OnDespawn() { }
        protected virtual void OnKill(bool useRagdoll, bool removeBodyParts) { }
        /// <summary>
        /// Default placement runs after the components got Spawn. It puts the agent on the spawn
        /// point, facing the point's Forward with world up as the up axis.
        /// </summary>
        protected virtual void OnSpawn(SpawnPoint spawnPoint)
        {
            transform.SetPositionAndRotation(spawnPoint.Position, Quaternion.LookRotation(spawnPoint.Forward, Vector3.up));
            SetActive(true);
        }
        public void Initialize(GameplayDirector director)
        {
            // Repeated calls return early, so the components are gathered and initialized only
            // once.
            if (IsInitialized)
            {
                return;
            }
            GameplayDirector = director;
            Audio = GetComponent<AudioSource>();
            Animator = GetComponent<Animator>();
            NavMeshAgent = GetComponent<NavMeshAgent>();
            Ragdoll = GetComponentInChildren<Ragdoll>();
            // Components are initialized before IsInitialized turns true and before OnInitialized,
            // so subclass hooks can rely on them.
            InitializeAgentComponents();
            IsInitialized = true;
            OnInitialized();
        }
        public void Deinitialize()
        {
            foreach (IAgentComponent component in m_Components)
            {
                component.Deinitialize(this);
            }
        }
        /// <summary>
        /// The order matters. The spawn point is stored and ResetAgent runs before activation.
        /// Components get Spawn before OnSpawn places the agent, and IsSpawned is set last. The
        /// agent returns itself so callers can chain the call.
        /// </summary>
        public Agent Spawn(SpawnPoint spawnPoint)
        {
            SpawnPoint = spawnPoint;
            ResetAgent();
            SetActive(true);
            foreach (IAgentComponent component in m_Components)
            {
                component.Spawn(this);
            }
            OnSpawn(spawnPoint);
            IsSpawned = true;
            return this;
        }
        /// <summary>
        /// Leaves SpawnPoint and IsSpawned unchanged. Only components and the OnRespawn hook are
        /// notified.
        /// </summary>
        public void Respawn(SpawnPoint spawnPoint)
        {
            foreach (IAgentComponent component in m_Components)
            {
                component.Respawn(this);
            }
            OnRespawn(spawnPoint);
        }
        /// <summary>
        /// Clears the spawn point first and notifies components. It then turns the ragdoll off so
        /// the animator drives the pose again, and clears IsSpawned after OnDespawn. The GameObject
        /// is not deactivated here.
        /// </summary>
        public void Despawn()
        {
            SpawnPoint = null;
            foreach (IAgentComponent component in m_Components)
            {
                component.Despawn(this);
            }
            DisableRagdoll();
            OnDespawn();
            IsSpawned = false;
        }
        public void TakeDamage(float damage)
        {
            OnTakeDamage(damage);
        }
        public void Attack()
        {
            OnAttack();
        }
        public void Taunt(int type)
        {
            OnTaunt(type);
        }
        /// <summary>
        /// Dead agents are skipped, so a second Kill plays no extra sound. This method does not
        /// change Health; the actual death is left to OnKill.
        /// </summary>
        public void Kill(bool useRagdoll, bool removeBodyParts = false, bool isSilent = false)
        {
            if (!IsAlive)
            {
                return;
            }
            if (!isSilent)
            {
                PlayDeathSound();
            }
            OnKill(useRagdoll, removeBodyParts);
        }
        /// <summary>
        /// Ragdoll and Animator are toggled as a pair, so physics drives the body only while the
        /// animator is off. Without a child Ragdoll, both methods do nothing.
        /// </summary>
        public void EnableRagdoll()
        {
            if (Ragdoll == null)
            {
                return;
            }
            Ragdoll.EnableRagdoll(true);
            Animator.enabled = false;
        }
        public void DisableRagdoll()
        {
            if (Ragdoll == null)
            {
                return;
            }
            Ragdoll.EnableRagdoll(false);
            Animator.enabled = true;
        }
        private void InitializeAgentComponents()
        {
            // Fills the existing list in place, replacing its contents. The true argument includes
            // components on inactive children.
            GetComponentsInChildren(true, m_Components);
            foreach (IAgentComponent component in m_Components)
            {
                component.Initialize(this);
            }
        }
        /// <summary>
        /// Ready means a director exists, the game is running, and Spawn has run with no Despawn
        /// after it.
        /// </summary>
        private bool GetIsSpawnedAndReady()
        {
            return GameplayDirector != null && GameplayDirector.IsGameRunning && IsSpawned;
        }
        private void PlayDeathSound()
        {
            AudioClip deathSound = m_DeathSounds.GetRandomClip();
            Audio.PlayOneShot(deathSound);
        }
        /// <summary>
        /// Editor gizmo: an arrow one unit above the pivot, pointing along the facing direction.
        /// </summary>
        private void OnDrawGizmos()
        {
            GizmoUtils.DrawArrowForGizmo(transform.position + Vector3.up, transform.forward, 0.25f, 20f);
        }
    }
}
