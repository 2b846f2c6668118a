/*
 * Plays a scary object's sound pair: a primary clip, then a secondary clip started partway through
 * it. After both finish, a randomized cooldown keeps the object from being ready again. Sounds
 * come from a pool that is refilled from m_SoundData once it is used up, so each entry plays once
 * per cycle. Entries are taken at random or from the end of the pool. Activate, Reset and
 * Deactivate all go through ForceStop, which halts audio and the running coroutine. The coroutine
 * handle is what IsRunning reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public class SoundScaryObject : ScaryObject
    {
        [SerializeField]
        private SoundData[] m_SoundData;
        [SerializeField]
        private bool m_RandomPick;
        [SerializeField]
        private FloatRange m_ReuseTime;

        /// <summary>
        /// Sounds not yet played in the current cycle. It is refilled only when it becomes empty.
        /// </summary>
        private List<SoundData> m_Available = new List<SoundData>(16);

        private AudioSource m_Audio;
        private Coroutine m_Coroutine;
        /// <summary>
        /// Seconds of cooldown left. OnUpdate counts it down, and GetIsActivationReady requires it
        /// to be zero or below.
        /// </summary>
        private float m_ReactivationTime;

        public override bool IsRunning => m_Coroutine != null;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_Audio = GetComponent<AudioSource>();
        }

        protected override void OnActivate(Collider playerCollider)
        {
            base.OnActivate(playerCollider);

            // A new activation first cancels any play still running, so only one coroutine handle
            // is ever stored.
            ForceStop();

            m_Coroutine = StartCoroutine(PlaySound_Coroutine());
        }

        protected override void OnReset()
        {
            base.OnReset();

            ForceStop();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            ForceStop();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            
            if (m_ReactivationTime <= 0f) return;
            m_ReactivationTime -= Time.deltaTime;
        }

        protected override bool GetIsActivationReady()
        {
            return m_ReactivationTime <= 0f && base.GetIsActivationReady();
        }

        private IEnumerator PlaySound_Coroutine()
        {
            var data = GetNextSound();

            if (data == null)
            {
                // A frame later, so the handle that OnActivate stores is the one cleared.
                yield return null;
                ForceStop();
                yield break;
            }

            m_Audio.PlayOneShot(data.Primary);

            // Example: a 4 s primary with MixAt 0.5 starts the secondary after 2 s. The wait then
            // takes the larger of the 2 s remaining and the secondary's length; with a 3 s
            // secondary that is 3 s, 5 s in all.
            float waitBeforeMix = data.Primary.length * data.MixAt;
            yield return new WaitForSeconds(waitBeforeMix);

            m_Audio.PlayOneShot(data.Secondary);

            var waitTime = Mathf.Max(data.Primary.length - waitBeforeMix, data.Secondary == null ? 0f : data.Secondary.length);
            yield return new WaitForSeconds(waitTime);

            // The cooldown starts only after both clips have finished.
            m_ReactivationTime = m_ReuseTime.GetValue();
            m_Coroutine = null;
        }
        
        private SoundData GetNextSound()
        {
            if (m_Available.Count == 0)
            {
                m_Available.AddRange(m_SoundData);
            }

            // Without random picks the last pooled item is taken, so sounds play in reverse array
            // order within a cycle. A negative index, such as from an empty pool, yields null.
            int index = m_RandomPick ? m_Available.GetRandomItemIndex() : m_Available.GetLastItemIndex();
            if (index < 0) return null;

            var item = m_Available[index];
            m_Available.RemoveAt(index);

            return item;
        }

        private void ForceStop()
        {
            m_Audio.Stop();

            if (m_Coroutine == null) return;

            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
            // The cooldown is cleared only when a running play is interrupted, so the object can
            // fire again at once.
            m_ReactivationTime = 0f;
        }

        [System.Serializable]
        public class SoundData
        {
            public AudioClip Primary;
            public AudioClip Secondary;
            [Range(0f, 1f)]
            public float MixAt;
        }
    }
}
