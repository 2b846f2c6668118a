/*
 * Pickup the player carries in a hand slot. Interaction asks the player to take it, and the player
 * calls back through IPlayerItem.Take and Drop. The item then switches between a kinematic child
 * of the player's item holder and a free physics body. After a drop, FixedUpdate casts down each
 * physics step until it finds ground, then plays the drop sound and may send a noise message. An
 * optional child AnimatedShiningObject is turned off while held and back on when dropped, unless
 * it is under manual control.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class CollectableInteractiveObject : InteractiveObject, IPlayerItem, IAttractivePoint
    {
        [Space]
        [Header("Collectable Interactive Object")]
        [SerializeField] private string m_ItemID;
        [SerializeField] private bool m_UseSpawnSystem;
        [SerializeField] private AudioClip m_TakeSound;
        [SerializeField] private AudioClip m_DropSound;
        [Header("Raycasting")]
        [SerializeField] private float m_GroundRaycastDistance = 0.15f;
        [Range(0f, 1f)]
        [SerializeField] private float m_AttractAIOnDropChance;
        private Rigidbody m_RigidBody;
        private Collider m_Collider;
        private AnimatedShiningObject m_ShiningItem;
        /// <summary>
        /// Set by Drop and cleared on the first ground hit, so a landing is reported once per drop.
        /// </summary>
        private bool m_IsFalling;
        private int m_GroundLayerMask;
        /// <summary>
        /// Ensures the collision between the player's collider and the item is ignored only once,
        /// on the first take.
        /// </summary>
        private bool m_IsCollisionSet;
        public bool UseSpawnSystem
        {
            get { return m_UseSpawnSystem; }
        }
        public override AudioClip ActivationSound
        {
            get { return null; }
        }
        /// <summary>
        /// Forced, so this also changes shining that is under manual control.
        /// </summary>
        public void Shine(bool isShining)
        {
            EnableShining(isShining, true);
        }
        protected virtual void OnTake(Player player)
        {
            SetIsKinematic(true);
            EnableShining(false, false);
            // Parenting without keeping the world position, then zeroing local position and
            // rotation and using unit scale, snaps the item exactly onto the holder.
            transform.SetParent(player.ItemHolder, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            player.RedHand.SetActive(false);
        }
        protected virtual void OnDrop(Player player)
        {
            SetIsKinematic(false);
            EnableShining(true, false);
            transform.SetParent(null);
        }
        protected virtual void OnGroundHit()
        {
            PlayOneShot(m_DropSound);
            if (m_AttractAIOnDropChance <= 0f)
            {
                return;
            }
            // Float Random.Range includes both ends, so a chance of 1 sends the message on every
            // landing.
            if (Random.Range(0f, 1f) <= m_AttractAIOnDropChance)
            {
                Messages.Send(MessageID.Noise.Appeared, this);
            }
        }
        protected virtual void OnSpawn(SpawnPoint spawnPoint)
        {
            transform.position = spawnPoint.Position;
            if (m_ShiningItem != null)
            {
                // Whether the item shines after spawning is taken from the item spawn point.
                m_ShiningItem.IsEnabled = (spawnPoint as ItemSpawnPoint).IsShiningAfterSpawn;
            }
        }
        protected override void OnInitialized()
        {
            base.OnInitialized();
            m_RigidBody = GetComponent<Rigidbody>();
            m_Collider = GetComponent<Collider>();
            m_ShiningItem = GetComponentInChildren<AnimatedShiningObject>(true);
            // Only colliders on the Default layer count as ground for the landing check.
            m_GroundLayerMask = LayerMask.GetMask("Default");
        }
        protected override void OnInteraction(Agent agent)
        {
            base.OnInteraction(agent);
            Player player = agent as Player;
            if (player == null)
            {
                return;
            }
            player.TakeItem(this);
        }
        protected override bool OnCanInteract(Agent agent)
        {
            Player player = agent as Player;
            // Only a player with empty hands may take the item; other agents cannot.
            return player != null && player.HoldingItem == null;
        }
        Transform IPlayerItem.Transform
        {
            get { return transform; }
        }
        string IPlayerItem.ItemID
        {
            get { return m_ItemID; }
        }
        bool IPlayerItem.UseSpawnSystem
        {
            get { return m_UseSpawnSystem; }
        }
        void IPlayerItem.Take(Player player)
        {
            OnTake(player);
            PlayOneShot(m_TakeSound);
            if (!m_IsCollisionSet)
            {
                Physics.IgnoreCollision(player.Collider, GetComponentInChildren<Collider>(true), true);
                m_IsCollisionSet = true;
            }
        }
        void IPlayerItem.Drop(Player player)
        {
            OnDrop(player);
            m_IsFalling = true;
        }
        void IPlayerItem.Spawn(SpawnPoint spawnPoint)
        {
            OnSpawn(spawnPoint);
        }
        private void FixedUpdate()
        {
            if (!m_IsFalling)
            {
                return;
            }
            RaycastHit hit;
            // Casts a sphere of radius 0.1 downward from the item, ignoring triggers. With no hit
            // the item is still falling, so the check repeats on the next physics step.
            if (!Physics.SphereCast(Position, 0.1f, Vector3.down, out hit, m_GroundRaycastDistance, m_GroundLayerMask, QueryTriggerInteraction.Ignore))
            {
                return;
            }
            m_IsFalling = false;
            OnGroundHit();
        }
        protected void SetIsKinematic(bool isKinematic)
        {
            if (m_RigidBody == null)
            {
                return;
            }
            m_RigidBody.isKinematic = isKinematic;
        }
        protected void SetIsTrigger(bool isTrigger)
        {
            if (m_Collider == null)
            {
                return;
            }
            m_Collider.isTrigger = isTrigger;
        }
        private void EnableShining(bool enable, bool force = false)
        {
            if (m_ShiningItem == null)
            {
                return;
            }
            // Manual control blocks the automatic changes made on take and drop; only forced calls
            // such as Shine get through.
            if (m_ShiningItem.IsManualControl && !force)
            {
                return;
            }
            m_ShiningItem.IsEnabled = enable;
        }
    }
}
