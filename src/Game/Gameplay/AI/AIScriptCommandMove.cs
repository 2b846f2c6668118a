/*
 * Moves the NPC straight toward the destination at a fixed speed, setting its position directly
 * while the nav mesh agent is stopped.
 */
using UnityEngine;

namespace Game.Gameplay.AI
{
    public class AIScriptCommandMove : AIScriptCommand
    {
        private float m_Speed = 0f;
        public override ECommandType Type { get { return ECommandType.Move; } }

        #region protected methods
        protected override void OnActivate ()
        {
            base.OnActivate ();

            float distance = Vector3.Distance (Owner.Position, Data.Destination.position);
            // The speed is chosen so the trip takes about Data.Duration seconds. Example: 10 m
            // with Duration 2 gives 5 m/s, and a zero Duration uses 100 m/s.
            m_Speed = Data.Duration == 0 ? 100f : distance / Data.Duration;
            // The agent is stopped because OnUpdate changes the position directly.
            Owner.NavMeshAgent.isStopped = true;
        }
        
        protected override void OnUpdate (float deltaTime)
        {
            base.OnUpdate (deltaTime);            
            
            Vector3 direction = Data.Destination.position - Owner.Position;

            // Stops within 1 m of the destination; the NPC moves at a steady speed until then.
            if (direction.magnitude < 1f)
            {
                IsFinished = true;
                return;
            }

            Owner.Position += direction.normalized * m_Speed * deltaTime;
        }
        #endregion
    }
}
