/*
 * Chainsaw weapon with its own engine sound cycle. Spawning or respawning starts a coroutine that
 * waits one second, then waits until the owner is alive, loops the running clip while the owner
 * lives, and finally plays the stop clip and stops the source. While that coroutine runs, the
 * update recomputes a target volume from the vertical distance to the player once per second and
 * fades the AudioSource toward it every frame.
 */
using UnityEngine;
using System.Collections;

namespace Game.Gameplay
{
    public class Chainsaw : Weapon
    {
        [System.Serializable]
        public class Sounds
        {
            public AudioClip Start;
            public AudioClip Running;
            public AudioClip Attack;
            public AudioClip Stop;
        }
        [SerializeField] private Sounds m_Sounds;
        [SerializeField] private VolumeData[] m_VolumeData;
        private Coroutine m_Coroutine;
        /// <summary>
        /// AudioSource volume captured at initialize. Every fade is capped at this value.
        /// </summary>
        private float m_VolumeMax;
        private float m_ToVolume;
        /// <summary>
        /// Seconds until the next target-volume check. It starts at 0, so the first update computes
        /// a target.
        /// </summary>
        private float m_VolumeCheckTime;
        private float m_FadeOutSpeed = 1f;
        protected override void OnInitialize(Agent agent)
        {
            base.OnInitialize(agent);
            m_VolumeMax = Audio.volume;
        }
        protected override void OnAttack()
        {
            base.OnAttack();
            Audio.PlayOneShot(m_Sounds.Attack);
        }
        protected override void OnSpawn(Agent agent)
        {
            base.OnSpawn(agent);
            StartWeaponSounds();
        }
        protected override void OnRespawn(Agent agent)
        {
            base.OnRespawn(agent);
            StartWeaponSounds();
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (m_Coroutine == null)
            {
                return;
            }
            // Recomputing once per second keeps VolumeData.GetVolume off the per-frame path, while
            // the fade still runs every frame.
            m_VolumeCheckTime -= Time.deltaTime;
            if (m_VolumeCheckTime < 0f)
            {
                Player player = Owner.GameplayDirector.Player;
                float height = Mathf.Abs((Owner.Position - player.Position).y);
                m_ToVolume = VolumeData.GetVolume(height, m_VolumeMax, m_VolumeData);
                m_VolumeCheckTime = 1f;
            }
            FadeToVolume(m_ToVolume);
        }
        private void FadeToVolume(float toVolume)
        {
            if (toVolume == Audio.volume)
            {
                return;
            }
            // Moves the volume by m_FadeOutSpeed per second toward the target, and the clamp stops
            // it exactly at the target. Example: volume 0.2, target 0.5 and deltaTime 0.1 give
            // 0.3.
            bool isUp = toVolume > Audio.volume;
            float value = isUp ? 1f : -1f;
            Audio.volume = Mathf.Clamp(Audio.volume + m_FadeOutSpeed * Time.deltaTime * value, isUp ? 0f : toVolume, isUp ? toVolume : m_VolumeMax);
        }
        private IEnumerator Sounds_Coroutine()
        {
            yield return new WaitForSeconds(1f);
            // Waits through death or an unspawned owner, so the running loop only starts once the
            // owner is alive.
            while (!Owner.IsAlive)
            {
                yield return null;
            }
            PlaySound(m_Sounds.Running, true);
            while (Owner.IsAlive)
            {
                yield return null;
            }
            PlaySound(m_Sounds.Stop, false);
            yield return new WaitForSeconds(m_Sounds.Stop.length);
            Audio.Stop();
            // Clearing the handle makes OnUpdate stop fading until the sounds start again.
            m_Coroutine = null;
        }
        private void StartWeaponSounds()
        {
            // Stops the previous sound coroutine, so a respawn does not leave two running at once.
            if (m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }
            m_Coroutine = StartCoroutine(Sounds_Coroutine());
        }
    }
}
