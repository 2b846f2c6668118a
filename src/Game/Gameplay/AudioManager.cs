/*
 * Gameplay manager that exposes eight AudioSources assigned in the inspector, one per sound
 * category such as noises, heartbeat, weapons, music and breathing. Other code reaches a channel
 * by category instead of looking it up. There is no logic here; each getter returns whatever was
 * assigned, including null.
 */
using UnityEngine;

namespace Game.Gameplay
{
    public class AudioManager : GameplayManager
    {
        [SerializeField] private AudioSource m_Noises;
        [SerializeField] private AudioSource m_Heart;
        [SerializeField] private AudioSource m_Weapons;
        [SerializeField] private AudioSource m_InteractiveObjects;
        [SerializeField] private AudioSource m_Music;
        [SerializeField] private AudioSource m_Scary;
        [SerializeField] private AudioSource m_Breath;
        [SerializeField] private AudioSource m_Cracks;
        public AudioSource Noises { get { return m_Noises; } }
        public AudioSource Heart { get { return m_Heart; } }
        public AudioSource Weapons { get { return m_Weapons; } }
        public AudioSource InteractiveObjects { get { return m_InteractiveObjects; } }
        public AudioSource Music { get { return m_Music; } }
        public AudioSource Scary { get { return m_Scary; } }
        public AudioSource Breath { get { return m_Breath; } }
        public AudioSource Cracks { get { return m_Cracks; } }
    }
}
