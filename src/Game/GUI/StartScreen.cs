/*
 * Start menu screen controller. Once the Frontend initializes it, it plays its audio with a volume
 * fade-in, resets the difficulties and may push a rate-us view. Its public methods, called from
 * the UI, set the game mode, push or pop views, play a click sound, open external pages, or start
 * loading a level. StartGame switches the music to fading out and flips the black overlay before
 * the loading screen loads the chosen scene.
 */
using Game.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.GUI
{
	internal sealed class StartScreen : MonoBehaviour, IScreenController
	{
		#region Fields

		[SerializeField]
		private GameObject m_LoadingPrefab;

		[SerializeField]
		private AudioClip m_ClickSound;

		/// <summary>
		/// Update recomputes fade-out as the opposite of fade-in, so m_FadeInMusic alone drives the
		/// music volume.
		/// </summary>
		private bool m_FadeOutMusic;
		private bool m_FadeInMusic;
		private bool m_IsInitialized = false;

		private AudioClip m_DefaultClip;
		private AudioSource m_Audio;
		private Frontend m_Frontend;
		private HDK_UIFade m_BlackGUI;

		#endregion

		#region Methods

		public void PlayClickSound()
		{
			if (m_Audio == null)
			{
				return;
			}

			if (m_ClickSound == null)
			{
				return;
			}

			m_Audio.PlayOneShot(m_ClickSound);
		}

		public void StartNormalMode()
		{
			// The mode is stored first so it is already set when GameOptionsView opens.
			UserSettings.GameMode = EGameMode.Normal;
			OpenGameOptions();
		}

		public void StartDarkMode()
		{
			UserSettings.GameMode = EGameMode.Dark;
			OpenGameOptions();
		}

		public void OpenGameOptions()
		{
			m_Frontend.Push<GameOptionsView>();
		}

		public void OpenHint()
		{
			m_Frontend.Push<HintsView>();
		}

		public void Back()
		{
			m_Frontend.Pop();
		}

		public void StartGame(string levelToPlay)
		{
			// Clearing fade-in makes Update fade the music out by one volume unit per second while
			// loading starts.
			m_FadeInMusic = false;

			m_BlackGUI.TextOut = false;
			m_BlackGUI.TextIn = true;

			// The current scene's name is passed to the loader along with the target level.
			Scene prevScene = SceneManager.GetActiveScene();
			HDK_LoadingScreen.LoadScene(levelToPlay, m_LoadingPrefab, prevScene.name);
		}

		public void RedirectToMoreGames()
		{
			// Opens an external page; the four Redirect methods differ only in the address.
			Application.OpenURL("market://search?q=pub:WelneTra");
		}

		public void RedirectToGooglePlus()
		{
			Application.OpenURL("https://plus.google.com/u/0/communities/100000000000000000000");
		}

		public void RedirectToFacebook()
		{
			Application.OpenURL("https://www.facebook.com/welnetra/");
		}

		public void RedirectToYouTube()
		{
			Application.OpenURL("https://www.youtube.com/channel/UC0000000000000000000000");
		}

		void IScreenController.Initialize(Frontend frontend)
		{
			m_Frontend = frontend;
			m_Audio = GetComponent<AudioSource>();
			m_BlackGUI = GetComponentInChildren<HDK_UIFade>(true);

			m_DefaultClip = m_Audio.clip;
			// The fade-in starts from the source's current volume and rises by up to 1 per second
			// until it reaches 1.
			m_FadeInMusic = true;
			m_FadeOutMusic = !m_FadeInMusic;

			UserSettings.ResetDifficulties();

			m_Audio.Play();

			// Update does nothing until this is set, so the fade begins only after initialization.
			m_IsInitialized = true;

			CheckRateUsDialogStatus();
		}

		void IScreenController.Deinitialize()
		{
		}

		private void Update()
		{
			if (!m_IsInitialized)
			{
				return;
			}

			m_FadeOutMusic = !m_FadeInMusic;
			if (m_FadeOutMusic && m_Audio.volume > 0)
			{
				m_Audio.volume = Mathf.Clamp01(m_Audio.volume - Time.deltaTime);
			}
			else if (m_FadeInMusic && m_Audio.volume < 1)
			{
				m_Audio.volume = Mathf.Clamp01(m_Audio.volume + Time.deltaTime);
			}
		}

		/// <summary>
		/// Completed returns at once. NotSet stores the attempts limit from game settings and shows
		/// nothing this time. Set or Postponed shows the dialog once the attempts count reaches the
		/// limit: with a limit of 3, it shows when GetAttempts returns 3 or more.
		/// </summary>
		private void CheckRateUsDialogStatus()
		{
			UserSettings.ERateUsState rateUsState = UserSettings.GetRateUsState();
			if (rateUsState == UserSettings.ERateUsState.Completed)
			{
				return;
			}

			if (rateUsState == UserSettings.ERateUsState.NotSet)
			{
				UserSettings.SetRateUsAttemptsLimit(SettingsManager.Instance.GameSettings.RateUs.DisplayAfter);
			}
			else if (rateUsState == UserSettings.ERateUsState.Set || rateUsState == UserSettings.ERateUsState.Postponed)
			{
				int attemptsLimit = UserSettings.GetRateUsAttemptsLimit();
				if (UserSettings.GetAttempts() >= attemptsLimit)
				{
					ShowRateUsDialog();
				}
			}
		}

		private void ShowRateUsDialog()
		{
			m_Frontend.Push<RateUsView>();
		}

		#endregion
	}
}
