/*
 * A pooled trap that arms on Spawn and expires m_Duration seconds later. On a trigger it catches
 * the first player who is not hidden: it plays its animation, stops the player's movement and
 * sends the triggered and noise messages. Despawn, reached by expiry, Deactivate or a caller,
 * releases any caught player. It then runs a coroutine that resets the animator over two frames,
 * returns the trap to its cache and raises Despawned. The cache delegate must be set through
 * ICacheableObject before a trap returns to the cache.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Game.Gameplay
{
    [RequireComponent(typeof(Collider))]
    public class Trap : BaseBehaviour, IGameplayObject, ICacheableObject, IAttractivePoint
    {
        [SerializeField]
        private float m_Duration = 30f;
        [SerializeField]
        private float m_DisarmDuration = 3f;
        [SerializeField]
        private string m_TrapID = "trap";
        [SerializeField]
        private Sounds m_Sounds;

        /// <summary>
        /// Animator hashes are computed once per instance when the field is set up, then reused for
        /// every SetBool and Play.
        /// </summary>
        private int m_AnimParamID = Animator.StringToHash("activate");
        private int m_AnimClipID = Animator.StringToHash("ArmatureAction");

        /// <summary>
        /// Absolute level time at which the trap expires, set by Spawn. Example: Spawn at 12 s with
        /// a duration of 30 s expires at 42 s.
        /// </summary>
        private float m_EndTime;

        private Player m_Player;
        private GameplayDirector m_Director;
        private ReturnToCacheDelegate m_ReturnToCache;

        private AudioSource m_AudioSource;
        private Animator m_Animator;

        private bool m_IsInitialized;
        /// <summary>
        /// Set once a player is caught, so later trigger entries are ignored until the next Spawn
        /// clears it.
        /// </summary>
        private bool m_IsFinished;

        private Coroutine m_DespawnCoroutine;

        public Player Victim => m_Player;
        public float DisarmDuration => m_DisarmDuration;
        public bool IsActive => isActiveAndEnabled;
        public Action<Trap> Despawned { get; set; }

        public void Initialize(GameplayDirector director)
        {
            // Repeat calls do nothing, so the director and animator are looked up once.
            if (m_IsInitialized) return;

            m_Director = director;
            m_Animator = GetComponentInChildren<Animator>();

            m_IsInitialized = true;
        }

        public void Spawn()
        {
            m_IsFinished = false;
            m_EndTime = Time.timeSinceLevelLoad + m_Duration;
            SetActive(true);

            PlaySound(m_Sounds.Spawned);
        }

        public void Deactivate()
        {
            // The despawn sound plays only on this path, not on expiry or a plain Despawn.
            PlaySound(m_Sounds.Despawned);
            Despawn();
        }

        public void Despawn()
        {
            // Lets go of a caught player before the despawn animation starts; one being killed
            // keeps its movement off.
            if(m_Player != null)
            {
                if (!m_Player.IsParalyzed) m_Player.EnableMovement();
                m_Player.IsInsideTrap = false;
                m_Player = null;
            }

            // A second Despawn call restarts the two-frame sequence rather than running two at
            // once.
            if (m_DespawnCoroutine != null)
            {
                StopCoroutine(m_DespawnCoroutine);
            }

            m_DespawnCoroutine = StartCoroutine(Despawn_Coroutine());
        }

        private IEnumerator Despawn_Coroutine()
        {
            // Unlock animator by setting "activate" to false
            m_Animator.SetBool(m_AnimParamID, false);
            yield return null;

            // Lock the animator to the flick frame
            m_Animator.Play(m_AnimClipID, -1, 0f);
            yield return null;

            // The trap goes back to the cache before Despawned fires. When the callback runs, for
            // example to remove it from a manager's list, the trap is already inactive.
            ReturnToCache();

            if (Despawned != null)
            {
                Despawned(this);
            }

            m_DespawnCoroutine = null;
        }

        public void ReturnToCache()
        {
            SetActive(false);
            m_Player = null;
            
            // Throws if no cache delegate has been set through ICacheableObject.
            m_ReturnToCache.Invoke(this);
        }

        bool IGameplayObject.IsInitialized => m_IsInitialized;
        GameplayDirector IGameplayObject.GameplayDirector => m_Director;
        void IGameplayObject.Initialize(GameplayDirector director) { this.Initialize(director); }
        void IGameplayObject.Deinitialize() { }
        void IGameplayObject.Reset() { }

        string ICacheableObject.ID => m_TrapID;
        ReturnToCacheDelegate ICacheableObject.ReturnToCache { set { m_ReturnToCache = value; } }

        Transform IAttractivePoint.Transform => this.transform;
        
        void OnTriggerEnter(Collider collider)
        {
            if (m_IsFinished) return;
            if (!collider.CompareTag("Player")) return;

            m_Player = collider.GetComponentInParent<Player>();

            // Hidden players are not caught nor kept as the victim, and the trap stays armed for
            // later entries.
            if (m_Player.IsHidden)
            {
                m_Player = null;
                return;
            }

            // The animation starts before the messages and the movement lock, and the noise
            // message follows the trigger message.
            PlayAnimation();

            Messages.Send(MessageID.Trap.Triggered, this, null);
            m_Player.DisableMovement(false);
            m_Player.IsInsideTrap = true;

            Messages.Send(MessageID.Noise.Appeared, this, null);
            PlaySound(m_Sounds.Triggered);

            m_IsFinished = true;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

			// Nothing happens until the expiry time set by Spawn has passed.
			if (Time.timeSinceLevelLoad < m_EndTime) return;

            // Still playing despawn animation
            if (m_DespawnCoroutine != null) return;

            Despawn();
        }

        private void PlaySound(AudioClip clip)
        {
            // The audio source is looked up on first use and cached. Missing sources and clips are
            // skipped silently.
            if (GetAudioSource() == null) return;
            if (clip == null) return;

            m_AudioSource.PlayOneShot(clip);
        }

        private AudioSource GetAudioSource()
        {
            if (m_AudioSource != null) return m_AudioSource;

            m_AudioSource = GetComponent<AudioSource>();
            return m_AudioSource;
        }

        private void PlayAnimation()
        {
            if (m_Animator == null) return;

            m_Animator.SetBool(m_AnimParamID, true);
        }

        [Serializable]
        public class Sounds
        {
            public AudioClip Spawned;
            public AudioClip Triggered;
            public AudioClip Despawned;
        }
    }
}
