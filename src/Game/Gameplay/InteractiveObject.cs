/*
 * Base component for level objects that the player, and optionally enemies, can use. The director
 * calls Initialize, which takes this object's AudioSource or falls back to a shared one, then runs
 * OnInitialized. Reset reaches OnReset only for resetable objects. Interact runs the CanInteract
 * checks before Interact_Internal, while RemoteInteraction goes straight to it. A successful use
 * plays sounds, fires remotely controlled objects, calls OnInteraction, may finish the object,
 * unlocks it so its item is no longer needed, and announces it through Messages.
 */
using System;
using Game.Attributes;
using Game.Gameplay.AI;
using Game.Localization;
using UnityEngine;

namespace Game.Gameplay
{
    [DisallowMultipleComponent]
    public class InteractiveObject : BaseBehaviour, IGameplayObject, IAttractivePoint
    {
        [Header("Activation")]
        [SerializeField]
        private string m_ActivationItemID;
    
        [SerializeField]
        private bool m_FinishAfterActivation;

        [SerializeField]
        private bool m_IsUsableByAI;

        [SerializeField]
        private bool m_IsResetable;
        
        [Header("Blocking Objects")]
        [SerializeField]
        private InteractiveObject[] m_Blockers;

        [Header("Remotely controlled Interactions")]
        [SerializeField]
        private InteractiveObject[] m_RemotelyControlledItems;

        /// <summary>
        /// When set, Interact always refuses, so the object reacts only through RemoteInteraction.
        /// </summary>
        [SerializeField]
        private bool m_IsRemotelyControledItem;

        [Header("AI")]
        [Range(0f,1f)]
        [SerializeField]
        private float m_AttractEnemyChance;

        [SerializeField]
        private Transform m_AttractivePoint;

        [Header("Texts")]
        [LocalizeID]
        [SerializeField]
        private int m_ItemNameTextID;

        [LocalizeID]
        [SerializeField]
        private int m_ActivationHintTextID;

        [LocalizeID]
        [SerializeField]
        private int m_ActivationTextTextID;

        [LocalizeID]
        [SerializeField]
        private int m_BlockingTextID;

        [Header("Sounds")]
        [SerializeField]
        private AudioClip m_ActivationSound;

        [SerializeField]
        private AudioClip m_ActivationFailedSound;

        /// <summary>
        /// Set by every successful use; from then on IsActivationRequired is false and no item is
        /// checked.
        /// </summary>
        private bool m_IsUnlocked;
        private bool m_IsInitialized;

        public AudioSource Audio { get; private set; }

        public bool IsFinished { get; set; }
        /// <summary>
        /// A finished object is hidden from the interaction sensor and refused by CanInteract.
        /// </summary>
        public bool ShowInteraction { get { return !IsFinished; } }

        public bool IsUsableByAI
        {
            get
            {
                return m_IsUsableByAI;
            }
        }

        public bool IsActivationRequired
        {
            get
            {
                return GetIsActivationRequired();
            }
        }

        public bool FinishAfterActivation
        {
            get
            {
                return m_FinishAfterActivation;
            }
        }

        public string ActivationItemID
        {
            get
            {
                return m_ActivationItemID;
            }
        }

        public string ItemName { get { return GetLocalizedText(m_ItemNameTextID); } }
        public string ActivationText { get { return GetLocalizedText(m_ActivationTextTextID); } }
        public string ActivationHint { get { return GetLocalizedText(m_ActivationHintTextID); } }
        public string BlockingText { get { return GetLocalizedText(m_BlockingTextID); } }

        public virtual AudioClip ActivationSound
        {
            get { return m_ActivationSound; }
        }

        protected GameplayDirector GameplayDirector { get; private set; }

        protected virtual void OnInitialized()
        {

        }

        protected virtual void OnDeinitialized()
        {
        }

        protected virtual void OnReset()
        {

        }

        protected virtual void OnInteractionFinished(Agent agent)
        {

        }

        protected virtual void OnInteraction(Agent agent)
        {
            
        }

        protected virtual bool OnCanInteract(Agent agent)
        {
            return true;
        }


        /// <summary>
        /// Enemies pass CanInteract only through this check, and the base version refuses them
        /// unless a subclass overrides it.
        /// </summary>
        protected virtual bool CanBeUsedByAI(Agent agent)
        {
            return false;
        }


        public bool Interact(Agent agent)
        {
            return CanInteract(agent) && Interact_Internal(agent);
        }

        /// <summary>
        /// Skips every check in CanInteract, so finished, blocked or locked objects still run the
        /// full interaction.
        /// </summary>
        public bool RemoteInteraction(Agent agent)
        {
            return Interact_Internal(agent);
        }

        bool IGameplayObject.IsInitialized
        {
            get { return m_IsInitialized; }
        }

        GameplayDirector IGameplayObject.GameplayDirector
        {
            get { return GameplayDirector; }
        }

        void IGameplayObject.Initialize(GameplayDirector director)
        {
            GameplayDirector = director;
            Audio = GetComponent<AudioSource>();
            if (Audio == null)
            {
                // With no AudioSource on this object, sounds go through the director's shared
                // source, so GameplayDirector must be assigned first.
                Audio = GameplayDirector.AudioManager.InteractiveObjects;
            }
            OnInitialized();
            m_IsInitialized = true;
        }


        void IGameplayObject.Deinitialize()
        {
            OnDeinitialized();
            m_IsInitialized = false;
        }

        void IGameplayObject.Reset()
        {
            // For non-resetable objects the OnReset hook is never called.
            if (!m_IsResetable)
            {
                return;
            }
            
            OnReset();
        }

        Transform IAttractivePoint.Transform
        {
            get
            {
                // The explicit attractive point is used when it is set; otherwise this object's
                // own transform is used.
                if (m_AttractivePoint != null)
                {
                    return m_AttractivePoint;
                }

                return transform;
            }
        }

        protected void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }

            Audio.PlayOneShot(clip);
        }

        /// <summary>
        /// Checks run in a fixed order: finished and remote-only objects refuse everyone, and
        /// enemies are then decided by CanBeUsedByAI alone. For other agents an active blocker
        /// refuses, and a required item must match the held item's ID. Only when no item is
        /// required does OnCanInteract decide.
        /// </summary>
        public bool CanInteract(Agent agent)
        {
            if (IsFinished)
            {
                return false;
            }

            if (m_IsRemotelyControledItem)
            {
                return false;
            }
        
            Enemy enemy = agent as Enemy;
            if (enemy != null)
            {
                return CanBeUsedByAI(agent);
            }

            if (IsBlocked())
            {
                return false;
            }

            Player player = agent as Player;
            if (IsActivationRequired)
            {
                return player.HoldingItem != null && player.HoldingItem.ItemID == m_ActivationItemID;
            }
            
            return OnCanInteract(agent);
        }

        public InteractiveObject GetFirstBlocker()
        {
            // Null slots are skipped; a blocker counts while it is active, enabled and not
            // finished, and the first one in array order is returned.
            for (int i = 0; i < m_Blockers.SafeLength(); i++)
            {
                InteractiveObject blocker = m_Blockers[i];
                if (blocker == null)
                {
                    continue;
                }

                if (blocker.isActiveAndEnabled && !blocker.IsFinished)
                {
                    return blocker;
                }
            }

            return null;
        }

        private void TryAttractEnemy()
        {
            if (m_AttractEnemyChance <= 0f)
            {
                return;
            }

            // Random.Range with floats can return either end, so a chance of 0.3 sends the noise
            // when the roll is 0.3 or less, about three times in ten; a chance of 1 always sends
            // it.
            if (UnityEngine.Random.Range(0f, 1f) > m_AttractEnemyChance)
            {
                return;
            }

            Messages.Send(MessageID.Noise.Appeared, this);
        }

        private bool IsBlocked()
        {
            return GetFirstBlocker() != null;
        }
        
        private bool GetIsActivationRequired()
        {
            // True while an item ID is set and the object has not yet been used.
            return !m_ActivationItemID.IsNullOrEmpty() && !m_IsUnlocked;
        }

        private void ActivateRemoteControl(Agent agent)
        {
            // Empty slots and finished children are skipped, and each one fires through
            // RemoteInteraction without its own checks.
            for (int i = 0; i < m_RemotelyControlledItems.SafeLength(); i++)
            {
                InteractiveObject interactiveObject = m_RemotelyControlledItems[i];
                if (interactiveObject == null || interactiveObject.IsFinished)
                {
                    continue;
                }

                interactiveObject.RemoteInteraction(agent);
            }
        }

        private bool Interact_Internal(Agent agent)
        {
            // A use runs in this order: sound, linked objects, the subclass hook, player-only
            // extras, finishing, then unlocking and the Activated message. The method always
            // returns true.
            PlayOneShot(ActivationSound);
            ActivateRemoteControl(agent);
            OnInteraction(agent);

            Player player = agent as Player;
            if (player != null)
            {
                // This must run before m_IsUnlocked is set below, because the activator sound
                // plays only on the use that first unlocks the object.
                TryPlayActivatorSound(player);
                TryAttractEnemy();
            }


            if (m_FinishAfterActivation)
            {
                IsFinished = true;
                // IsFinished is already true when OnInteractionFinished runs.
                OnInteractionFinished(agent);
            }

            // Set on every successful use, whether or not an item was required and whether or not
            // the use came remotely.
            m_IsUnlocked = true;

            Messages.Send(MessageID.InteractiveObject.Activated, this);

            return true;
        }

        private void TryPlayActivatorSound(Player player)
        {
            if (m_IsUnlocked)
            {
                return;
            }

            // Plays the held item's own activation sound, which needs a held item that is an
            // InteractiveObject with an ItemID matching this object's activation item. Any
            // mismatch plays nothing.
            IPlayerItem activator = player == null ? null : player.HoldingItem;
            if (activator == null)
            {
                return;
            }

            if (m_ActivationItemID != activator.ItemID)
            {
                return;
            }

            InteractiveObject item = activator as InteractiveObject;
            if (item == null)
            {
                return;
            }

            PlayOneShot(item.m_ActivationSound);
        }

        private string GetLocalizedText(int textID)
        {
            // Zero or negative IDs mean no text and return an empty string without querying the
            // localization manager.
            if (textID <= 0)
            {
                return string.Empty;
            }

            return LocalizationManager.Instance.GetText(textID);
        }
    }
}
