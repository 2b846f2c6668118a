/*
 * Agent component that plays an agent's speech and footstep clips on its own AudioSource. Each
 * frame it stops all sound while the game is not running, and fades out when the agent is more
 * than 2 units above or below the player. Otherwise it fades back in and schedules the next random
 * speech clip and footstep by level time. A dead agent within that height range plays nothing and
 * does not fade in, though fading out still applies to it.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class ComponentAISounds : AgentComponent
    {
        [System.Serializable]
        private class Sounds
        {
            public AudioClip[] Clips;
        }
        [Header("Speech")]
        [SerializeField] private Sounds m_Speech;
        [SerializeField] private float m_SpeechDelayMin = 1f;
        [SerializeField] private float m_SpeechDelayMax = 5f;
        [Header("Steps")]
        [SerializeField] private Sounds m_Steps;
        private float m_NextSpeechTime;
        private float m_NextStepTime;
        /// <summary>
        /// AudioSource volume at initialize, used as the fade-in ceiling.
        /// </summary>
        private float m_VolumeBackup;
        private float m_FadeOutSpeed = 1f;
        protected AudioSource Audio { get; private set; }
        protected void PlaySound(AudioClip clip, bool isLoop = false)
        {
            Audio.PlayClip(clip, isLoop);
        }
        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);
            Audio = GetComponent<AudioSource>();
            m_VolumeBackup = Audio.volume;
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (Audio == null)
            {
                return;
            }
            if (Owner == null)
            {
                return;
            }
            GameplayDirector director = Owner.GameplayDirector;
            if (!director.IsGameRunning)
            {
                Audio.Stop();
                return;
            }
            Player player = director.Player;
            if (player == null)
            {
                return;
            }
            // Only the height difference counts, so an agent on another floor fades out even when
            // it is close horizontally. At the default speed of 1, a source at volume 1 goes
            // silent in one second.
            if (Mathf.Abs((Owner.Position - player.Position).y) > 2f)
            {
                if (Audio.volume > 0f)
                {
                    Audio.volume = Mathf.Clamp(Audio.volume - m_FadeOutSpeed * Time.deltaTime, 0f, m_VolumeBackup);
                }
                return;
            }
            else
            {
                if (!Owner.IsAlive)
                {
                    return;
                }
                if (Audio.volume < m_VolumeBackup)
                {
                    Audio.volume = Mathf.Clamp(Audio.volume + m_FadeOutSpeed * Time.deltaTime, 0f, m_VolumeBackup);
                }
            }
            PlayNextSpeech();
            PlayNextFootStep();
        }
        private void PlayNextSpeech()
        {
            AudioClip[] clips = m_Speech == null ? null : m_Speech.Clips;
            if (clips.SafeLength() == 0)
            {
                return;
            }
            float time = Time.timeSinceLevelLoad;
            if (m_NextSpeechTime > time)
            {
                return;
            }
            AudioClip clip = GetRandomClip(clips);
            PlaySound(clip);
            // The next speech waits for the clip to finish plus a random pause between the two
            // delays. A 2 s clip with a 3 s pause gives 5 s.
            float delayBetweenSpeeches = Random.Range(m_SpeechDelayMin, m_SpeechDelayMax);
            m_NextSpeechTime = time + clip.length + delayBetweenSpeeches;
        }
        private void PlayNextFootStep()
        {
            AudioClip[] clips = m_Steps == null ? null : m_Steps.Clips;
            if (clips.SafeLength() == 0)
            {
                return;
            }
            // Standing still resets the timer, so the first step after the agent starts moving
            // plays at once.
            if (Owner.Speed == 0f)
            {
                m_NextStepTime = 0f;
                return;
            }
            float time = Time.timeSinceLevelLoad;
            if (m_NextStepTime > time)
            {
                return;
            }
            AudioClip clip = GetRandomClip(m_Steps.Clips);
            PlaySound(clip);
            // The step interval is 1 / Speed, capped at 1 second and never shorter than the clip.
            // Speed 4 gives 0.25 s, but a 0.4 s clip stretches it to 0.4 s. Speed 0.5 gives 1 s.
            float delay = Mathf.Min(1f, 1f / Owner.Speed);
            if (delay < clip.length)
            {
                delay = clip.length;
            }
            m_NextStepTime = time + delay;
        }
        private static AudioClip GetRandomClip(AudioClip[] clips)
        {
            // Integer Random.Range excludes the upper bound, so every index in the array is a
            // valid pick.
            int index = Random.Range(0, clips.Length);
            return clips[index];
        }
    }
}
