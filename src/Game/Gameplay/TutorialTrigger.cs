/*
 * Trigger that, when an object tagged Player enters, sends its configured tutorial type in a
 * Tutorial.TriggerEnter message and then calls SetActive(false). The base entry logic runs first
 * but does not stop the message from being sent.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class TutorialTrigger : Trigger
    {
        [SerializeField]
        private ETutorialType m_Tutorial;

        public ETutorialType Tutorial
        {
            get { return m_Tutorial; }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!other.CompareTag("Player"))
                return;

            Messages.Send(MessageID.Tutorial.TriggerEnter, this, Tutorial);
            SetActive(false);
        }
    }
}
