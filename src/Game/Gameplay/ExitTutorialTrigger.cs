/*
 * When the player enters, announces that the tutorial zone was left and then deactivates itself,
 * so the message is sent once.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class ExitTutorialTrigger : Trigger
    {
        protected override void OnTriggerEnter(Collider other)
        {
            base.OnTriggerEnter(other);

            if (!other.CompareTag("Player"))
            {
                return;
            }

            Messages.Send(MessageID.Tutorial.ZoneExit, this, null);
            SetActive(false);
        }
    }
}
