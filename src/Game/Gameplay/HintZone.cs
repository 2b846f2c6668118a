/*
 * Trigger volume that tells the hint system when the player enters or leaves a zone of a given
 * hint type. If a linked interaction is set and not yet finished, both messages are held back. The
 * enter message is then sent from OnUpdate as soon as that interaction finishes while the player
 * is still inside, and at most once per entry.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class HintZone : Trigger
    {
        [SerializeField]
        private EHintZone m_Zone;

        [SerializeField]
        private InteractiveObject m_FinishedInteraction;

        private bool m_IsEnterReported;
        
        public EHintZone HintType
        {
            get { return m_Zone; }
        }
        
        public bool IsPlayerInside { get; private set; }

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);
            if (!other.CompareTag("Player"))
            {
                return;
            }

            // Resetting on each entry lets a later entry report again.
            m_IsEnterReported = false;

            IsPlayerInside = true;

            if (IsBlockedByInteraction())
            {
                return;
            }

            ReportHintZoneEnter();
        }

        protected override void OnTriggerExit(Collider other)
        {
            base.OnTriggerExit(other);
            if (!other.CompareTag("Player"))
            {
                return;
            }

            IsPlayerInside = false;
            // While the linked interaction is unfinished, no exit message is sent.
            if (IsBlockedByInteraction())
            {
                return;
            }

            Messages.Send(MessageID.Hint.ZoneExit, this);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsPlayerInside)
            {
                return;
            }

            if (m_IsEnterReported)
            {
                return;
            }

            if (IsBlockedByInteraction())
            {
                return;
            }

            ReportHintZoneEnter();
        }

        private bool IsBlockedByInteraction()
        {
            // With no linked interaction the zone is never blocked.
            return m_FinishedInteraction != null && !m_FinishedInteraction.IsFinished;
        }

        private void ReportHintZoneEnter()
        {
            Messages.Send(MessageID.Hint.ZoneEnter, this);
            m_IsEnterReported = true;
        }

    }
}
