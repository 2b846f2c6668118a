/*
 * Scary object that acts on a linked interaction when activated. For an openable interaction,
 * readiness and action depend on the open type: Close needs it open and closes it, Open needs it
 * closed and opens it, and Any is always ready and flips whichever state it is in. Any other
 * interaction is triggered remotely with no agent, skipping its own checks. IsRunning is always
 * false.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class InteractionScaryObject : ScaryObject
    {
        public enum EOpenActionType
        {
            Any,
            Open,
            Close
        }

        [SerializeField]
        private InteractiveObject m_Interaction;

        [SerializeField]
        private EOpenActionType m_OpenType;

        public override bool IsRunning
        {
            get { return false; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

        }

        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);
            if (TryActivateOpenable())
            {
                return;
            }

            m_Interaction.RemoteInteraction(null);
            
        }

        protected override bool GetIsActivationReady()
        {
            if (!base.GetIsActivationReady())
            {
                return false;
            }

            OpenableInteractiveObject openable = m_Interaction as OpenableInteractiveObject;
            if (openable == null)
            {
                return true;
            }

            if (m_OpenType == EOpenActionType.Close)
            {
                return openable.IsOpen;
            }

            // Reached only for Any or Open: Open is ready only when the object is closed, and Any
            // is always ready.
            return m_OpenType != EOpenActionType.Open || !openable.IsOpen;
        }

        private bool TryActivateOpenable()
        {
            OpenableInteractiveObject openable = m_Interaction as OpenableInteractiveObject;
            if (openable == null)
            {
                return false;
            }

            if (!openable.IsOpen)
            {
                if (m_OpenType != EOpenActionType.Close)
                {
                    openable.ForceOpen();
                }
            }
            else if (m_OpenType != EOpenActionType.Open)
            {
                openable.ForceClose();
            }

            // Returns true for any openable even when no action was taken, so the
            // remote-interaction fallback is used only for non-openables.
            return true;
        }

    }
}
