using UnityEngine;

namespace Game.Gameplay
{
    /// <summary>
    /// Bobs its object (the player's camera) up and down while the player walks. Only its own
    /// offset is added and taken away again when idle, so other moves of the object are kept.
    /// </summary>
    public class HeadBobController : MonoBehaviour
    {
        public enum PlayerState
        {
            Idle,
            Walking
        }

        public PlayerState _PlayerState;

        [SerializeField] private float m_Amplitude = 0.05f;
        /// <summary>
        /// Radians of the bob cycle per second; 10 is about 1.6 bobs a second.
        /// </summary>
        [SerializeField] private float m_Frequency = 10f;

        private float m_Phase;
        private float m_Offset;

        private void Update()
        {
            float offset = 0f;
            if (_PlayerState == PlayerState.Walking)
            {
                m_Phase += m_Frequency * Time.deltaTime;
                offset = Mathf.Sin(m_Phase) * m_Amplitude;
            }
            else
            {
                m_Phase = 0f;
            }

            transform.localPosition += Vector3.up * (offset - m_Offset);
            m_Offset = offset;
        }
    }
}
