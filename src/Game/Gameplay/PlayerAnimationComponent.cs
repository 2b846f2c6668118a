/*
 * Feeds the player's movement input into the first- and third-person Animators. A move listener is
 * registered with the scene's InputController at initialization and removed at deinitialization.
 * Each Update copies the walking flags into every enabled animator and then clears them, so a flag
 * lasts only until the next Update unless input is reported again. Enabling a view also activates
 * its Animator's game object, and a view with no Animator stays disabled.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class PlayerAnimationComponent : AgentComponent
    {

        [SerializeField]
        private Animator m_FirstPerson;

        [SerializeField]
        private Animator m_ThirdPerson;

        private Player m_Player;
        /// <summary>
        /// Kept so the same controller can be unsubscribed in OnDeinitialize.
        /// </summary>
        private InputController m_InputController;

        private Vector2 m_MoveVector;
        private bool m_IsEnabledFirstPerson;
        public bool IsEnabledFirstPerson
        {
            get { return m_IsEnabledFirstPerson; }
            set { SetIsEnabledFirstPerson(value); }
        }

        private bool m_IsEnabledThirdPerson;
        public bool IsEnabledThirdPerson
        {
            get { return m_IsEnabledThirdPerson; }
            set { SetIsEnabledThirdPerson(value); }
        }

        /// <summary>
        /// Set by Player while hidden. It freezes parameter updates and leaves the last flags
        /// uncleared.
        /// </summary>
        public bool IsStopped { get; set; }

        /// <summary>
        /// True while any walking flag from the latest input is set.
        /// </summary>
        public bool IsMoving { get { return m_IsWalking || m_IsWalkingLeft || m_IsWalkingRight; } }

        private bool m_IsWalkingRight;
        private bool m_IsWalkingLeft;
        private bool m_IsWalking;

        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);

            m_Player = agent as Player;
            m_InputController = m_Player.GameplayDirector.Scene.InputController;

            m_InputController.RegisterMoveListener(OnInputMove);

            // Third person starts off; first person is turned on only at spawn.
            IsEnabledThirdPerson = false;

        }

        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);

            IsEnabledFirstPerson = true;

        }

        protected override void OnDeinitialize(Agent agent)
        {
            m_InputController.UnregisterMoveListener(OnInputMove);

            base.OnDeinitialize(agent);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Returning early also skips ResetParams, so the flags survive while stopped.
            if (IsStopped)
            {
                return;
            }

            if (IsEnabledFirstPerson)
            {
                UpdateMoveAnim(m_FirstPerson);
            }

            if (IsEnabledThirdPerson)
            {
                UpdateMoveAnim(m_ThirdPerson);
            }

            ResetParams();

        }

        /// <summary>
        /// The sign of each axis picks the flags, and backward counts as walking. Example: (0.5,
        /// -1) sets IsWalkingRight and IsWalking; (0, 0) clears all flags.
        /// </summary>
        private void OnInputMove(Vector2 moveVector)
        {
            m_MoveVector = moveVector;

            bool isMovingForward = m_MoveVector.y > 0;
            bool isMovingBackward = m_MoveVector.y < 0;
            m_IsWalkingRight = m_MoveVector.x > 0;
            m_IsWalkingLeft = m_MoveVector.x < 0;

            m_IsWalking = isMovingForward || isMovingBackward;

        }

        private void UpdateMoveAnim(Animator animator)
        {
            // Missing or disabled animators are left untouched.
            if (animator == null || !animator.enabled)
            {
                return;
            }

            animator.SetBool("IsWalkingRight", m_IsWalkingRight);
            animator.SetBool("IsWalkingLeft", m_IsWalkingLeft);
            animator.SetBool("IsWalking", m_IsWalking);

        }

        /// <summary>
        /// Clears the flags after they were pushed, so walking animation stops if no input arrives
        /// before the next update.
        /// </summary>
        private void ResetParams()
        {
            m_IsWalking = m_IsWalkingLeft = m_IsWalkingRight = false;

            m_MoveVector = Vector2.zero;
        }

        /// <summary>
        /// With no animator assigned, the flag is forced to false whatever was asked.
        /// </summary>
        private void SetIsEnabledFirstPerson(bool enable)
        {
            if (m_FirstPerson == null)
            {
                m_IsEnabledFirstPerson = false;
                return;
            }

            m_IsEnabledFirstPerson = enable;

            m_FirstPerson.enabled = enable;
            m_FirstPerson.gameObject.SetActive(enable);

        }

        private void SetIsEnabledThirdPerson(bool enable)
        {
            if (m_ThirdPerson == null)
            {
                m_IsEnabledThirdPerson = false;
                return;
            }

            m_IsEnabledThirdPerson = enable;

            m_ThirdPerson.enabled = enable;
            m_ThirdPerson.gameObject.SetActive(enable);

        }

    }
}
