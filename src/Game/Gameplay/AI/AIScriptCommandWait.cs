using UnityEngine;

namespace Game.Gameplay.AI
{
    /// <summary>
    /// Waits either for a fixed time, or until the NPC has stayed outside the player's view long
    /// enough.
    /// </summary>
    public class AIScriptCommandWait : AIScriptCommand    
    {
        private Player m_Player;

        public override ECommandType Type { get { return ECommandType.Wait; } }

        #region protected methods
        protected override void OnActivate()
        {
            base.OnActivate();

            m_Player = Owner.GameplayDirector.Player;
        }

        protected override void OnUpdate(float deltaTime)
        {
            // If the duration is < 0f then finish immediately
            if (Data.Duration < 0f)
            {
                IsFinished = true;
                return;
            }

            if (!Data.IsOutOfFOV)
            {
                UpdateCommonDuration();
                return;
            }

            UpdateOutOfFOVDuration();
        }
        #endregion

        # region Private methods

        /// <summary>
        /// Counts m_Duration down each frame and finishes when it reaches zero.
        /// </summary>
        private void UpdateCommonDuration()
        {            
            m_Duration -= Time.deltaTime;
            if (m_Duration <= 0f)
            {
                IsFinished = true;
            }
        }

        /// <summary>
        /// The timer restarts every frame the player faces the NPC, so it only counts down while
        /// the NPC is behind the player.
        /// </summary>
        private void UpdateOutOfFOVDuration()
        {
            // If player is looking at he point then wait some extra time to be sure the player is really looking at it
            if (IsLookingAtPoint())
            {
                // The restart value is random between Data.Duration and 3 seconds.
                m_Duration = Random.Range(Data.Duration, 3f);
                return;
            }

            m_Duration -= Time.deltaTime;

            if (m_Duration <= 0f)
            {
                // If the NPC became far away from the player then stop the current command and find a new one
                Vector3 pointToLook = GetOwnerPosition();
                bool isFinished = true;

                // With a positive Distance the wait also requires the player to be farther than
                // Distance from the NPC; otherwise the timer expiry alone ends it.
                if (Data.Distance > 0f)
                {
                    isFinished = Vector3.Distance(Owner.GameplayDirector.Player.Position, pointToLook) > Data.Distance;
                }

                IsFinished = isFinished;
            }
        }

        /// <summary>
        /// Counts as looking when the NPC is anywhere in the front half-plane of the camera (dot
        /// product of at least 0), not just inside the frustum.
        /// </summary>
        private bool IsLookingAtPoint()
        {
            Camera camera = m_Player.Camera;
            Vector3 cameraPos = camera.transform.position;
            Vector3 cameraForward = camera.transform.forward;
            Vector3 npcPosition = GetOwnerPosition();
            // The direction is flattened through To2D so height differences are ignored.
            Vector3 directionToNPC = npcPosition.To2D() - cameraPos.To2D();

            return Vector3.Dot(cameraForward.normalized, directionToNPC.normalized) >= 0f;
        }

        /// <summary>
        /// Uses the chest drag point when the NPC has one, otherwise the NPC root position.
        /// </summary>
        private Vector3 GetOwnerPosition()
        {
            DragPoint dragPoint = (Owner as NPC).GetDragPoint(DragPoint.EDragPoint.Chest);
            return dragPoint != null ? dragPoint.Position : Owner.Position;
        }

        # endregion
    }
}
