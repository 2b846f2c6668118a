/*
 * Start screen controller: once the Frontend initializes it, it plays the menu music with a
 * fade-in and resets difficulties. StartGame loads the "House" scene through the loading-screen
 * prefab, then hides this object. Update moves the music volume toward 0 or 1 depending on
 * m_FadeInMusic.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GUI
{
	sealed class NintendoStartScreen : MonoBehaviour, IScreenController
	{
		public NintendoLoadingScreen m_LoadingPrefab;


		#region Member Variables
		[SerializeField]
		AudioClip				m_ClickSound;
		[SerializeField]
		AudioClip				m_SelectSound;

		bool			m_FadeOutMusic;
		bool			m_FadeInMusic;

		bool			m_IsInitialized;
		bool			m_IsStarting;

		AudioSource		m_Audio;
		Frontend		m_Frontend;

		HDK_UIFade m_BlackGUI;
		#endregion

		#region Interface
		public void StartGame()
		{
			// m_IsStarting makes repeat calls do nothing, so the scene load starts only once.
			if(m_IsStarting)
				return;

			m_IsStarting	= true;
			m_FadeInMusic	= false;

			m_BlackGUI.TextOut = false;
			m_BlackGUI.TextIn = true;




			Scene prevScene = SceneManager.GetActiveScene();
			NintendoLoadingScreen.LoadScene("House", m_LoadingPrefab, prevScene.name);

			this.gameObject.SetActive(false);
		}

		public void ExitGame()
		{
			m_Frontend.AudioSource.PlayOneShot(m_ClickSound);

			Application.Quit();
		}

		public void PlaySelectSound()
		{
			m_Frontend.AudioSource.PlayOneShot(m_SelectSound);
		}
		#endregion

		#region IScreenController
		void IScreenController.Initialize(Frontend frontend)
		{
			m_Frontend = frontend;

			m_Audio = GetComponent<AudioSource>();

			m_BlackGUI = GetComponentInChildren<HDK_UIFade>(true);

			m_FadeInMusic	= true;
			m_FadeOutMusic	= !m_FadeInMusic;
			m_Audio.Play();

			UserSettings.ResetDifficulties();
			m_IsInitialized = true;
		}

		void IScreenController.Deinitialize()
		{
		}
		#endregion

		#region MonoBehaviour Interface
		void Update()
		{
			if(!m_IsInitialized)
				return;

			// Fade-out takes priority over fade-in. Volume moves by Time.deltaTime per frame, so a
			// full fade takes about one second, for example 1/60 per frame at 60 fps.
			m_FadeOutMusic = !m_FadeInMusic;
			if(m_FadeOutMusic && m_Audio.volume > 0.0f)
			{
				m_Audio.volume = Mathf.Clamp01(m_Audio.volume - Time.deltaTime);
				return;
			}

			if(m_FadeInMusic && m_Audio.volume < 1.0f)
			{
				m_Audio.volume = Mathf.Clamp01(m_Audio.volume + Time.deltaTime);
				return;
			}
		}
		#endregion

	}
}
