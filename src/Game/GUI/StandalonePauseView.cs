/*
 * In-game pause menu that pauses the GameplayDirector while it is open and shows sliders for look
 * sensitivity, music volume and two gamepad sensitivity boosts. OnOpen fills the sliders from
 * stored user settings. OnClose writes them back through the director and resumes play, and
 * OnDeinitialize removes the listeners that OnInitialize added. Look sensitivity is shown as a 0
 * to 1 fraction of the configured maximum. A short lock, counted in unscaled time after each open,
 * keeps Cancel from closing the menu right away.
 */
using Game.Gameplay;
using Game.Localization;
using Game.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.GUI
{
	public class StandalonePauseView : View
	{
		#region Fields

		/// <summary>
		/// Seconds of unscaled time after opening during which Cancel is ignored.
		/// </summary>
		private const float INPUT_LOCK_TIME = 0.1f;

		private Slider m_HorizontalLookSensitivity = null;
		private Slider m_VerticalLookSensitivity = null;
		private Slider m_MusicVolume = null;
		private Slider m_SensitivityBoost = null;
		private Slider m_SensitivityBoostAfter = null;
		private Button m_ButtonExitToMenu = null;
		private Button m_ButtonResume = null;
		private Button m_ButtonResetToDefault = null;

		/// <summary>
		/// Upper end of the configured sensitivity range, per axis; the look sliders hold a
		/// fraction of it.
		/// </summary>
		private Vector2 m_MaxLookSensitivity;

		private PlayerSettings m_PlayerSettings = null;

		/// <summary>
		/// Set to INPUT_LOCK_TIME on each open and counted down by GetIsInputLocked.
		/// </summary>
		private float m_InputLockTime = 0.0f;

		#endregion

		#region Methods


		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Children are looked up by name. A missing music slider or button leaves its field
			// null, and the AddListener calls below then throw. The two boost sliders may be
			// absent, and IsSliderReady checks them.
			this.m_HorizontalLookSensitivity = this.GetComponentInChildren<Slider>("HorizontalLookSensitivity");
			this.m_VerticalLookSensitivity = this.GetComponentInChildren<Slider>("VerticalLookSensitivity");
			this.m_SensitivityBoost = this.GetComponentInChildren<Slider>("SensitivityBoost");
			this.m_SensitivityBoostAfter = this.GetComponentInChildren<Slider>("SensitivityBoostAfter");
			this.m_MusicVolume = this.GetComponentInChildren<Slider>("MusicVolumeSlider");
			this.m_ButtonResume = this.GetComponentInChildren<Button>("ButtonResume");
			this.m_ButtonExitToMenu = this.GetComponentInChildren<Button>("ButtonMainMenu");
			this.m_ButtonResetToDefault = this.GetComponentInChildren<Button>("ButtonResetToDefault");

			// Read once here; the slider fractions are converted against this value both when
			// shown and when saved.
			this.m_MaxLookSensitivity = SettingsManager.Instance.GameSettings.GetSensitivity().Max;

			// Only volume is applied live; the sensitivity and boost sliders take effect when the
			// menu closes.
			this.m_MusicVolume.onValueChanged.AddListener(this.OnMusicVolumeValueChanged);
			this.m_ButtonResume.onClick.AddListener(this.OnButtonResumeClicked);
			this.m_ButtonExitToMenu.onClick.AddListener(this.OnButtonMainMenuClicked);
			this.m_ButtonResetToDefault.onClick.AddListener(this.OnButtonResetToDefaultClicked);
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			// A field stays null if its child wasn't found, so each one is checked before its
			// listeners are cleared.
			if (this.m_MusicVolume != null)
			{
				this.m_MusicVolume.onValueChanged.RemoveAllListeners();
			}

			if (this.m_ButtonResume != null)
			{
				this.m_ButtonResume.onClick.RemoveAllListeners();
			}

			if (this.m_ButtonExitToMenu != null)
			{
				this.m_ButtonExitToMenu.onClick.RemoveAllListeners();
			}

			if (this.m_ButtonResetToDefault != null)
			{
				this.m_ButtonResetToDefault.onClick.RemoveAllListeners();
			}
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			GameplayDirector director = this.Frontend.GameplayDirector;
			// Cached for the boost sliders, which read their ranges from the gamepad settings.
			m_PlayerSettings = director.GameSettings.Player;

			director.Pause(true);

			ShowControlsInInitialState();

			// Starts the Cancel lock on every open.
			m_InputLockTime = INPUT_LOCK_TIME;
			InputUtils.UnlockCorsor();
		}

		protected override void OnClose()
		{
			GameplayDirector director = this.Frontend.GameplayDirector;

			// Clamping keeps at least 1% of the maximum: a slider at 0 with a maximum of (4, 2)
			// gives (0.04, 0.02), and a slider at 0.5 gives (2, 1).
			float lookSensitivityX = Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
			float lookSensitivityY = Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

			director.Pause(false);
			director.SetLookSensitivity(new Vector2(lookSensitivityX, lookSensitivityY));
			director.MusicVolume = m_MusicVolume.value;

			// Boost values are saved only when both boost sliders are active and the controller is
			// a gamepad.
			SaveGamepadSpecificChanges();

			// OnUpdate unlocks the cursor each frame while the menu is open, so locking it here
			// hands it back to play.
			InputUtils.LockCorsor();

			base.OnClose();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			// Unlocked every frame so the cursor stays free while the menu is open.
			InputUtils.UnlockCorsor();

			// Close the PauseMenu with Esc button
			if (!GetIsInputLocked() && Input.GetButtonDown("Cancel"))
			{
				// Escape goes through the same Close path as the Resume button, so OnClose applies
				// the slider values in both cases.
				Close();
			}
		}

		private void OnMusicVolumeValueChanged(float value)
		{
			this.Frontend.GameplayDirector.MusicVolume = value;
		}

		private void OnButtonMainMenuClicked()
		{
			ExitToMainMenu();
		}

		private void OnButtonResumeClicked()
		{
			Close();
		}

		private void OnButtonResetToDefaultClicked()
		{
			this.Frontend.GameplayDirector.ResetOptionsToDefault();

			// The sliders are reloaded from the stored settings so they show what the reset left.
			ShowControlsInInitialState();
		}

		private void SetSliderLookSensitivity()
		{
			// Stored absolute values become fractions: an x of 2 with a maximum of 4 shows as 0.5.
			Vector2 lookSensitivity = UserSettings.GetLookSensitivity();
			m_HorizontalLookSensitivity.value = lookSensitivity.x / m_MaxLookSensitivity.x;
			m_VerticalLookSensitivity.value = lookSensitivity.y / m_MaxLookSensitivity.y;
		}

		private void SetSliderSensitivityBoost()
		{
			if (!IsSliderReady(m_SensitivityBoost))
			{
				return;
			}

			// Only the x component is edited. Its y is kept and written back unchanged by
			// SaveGamepadSpecificChanges.
			Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();

			SensitivityAssistantSettings hls = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

			// The range comes from the horizontal assistant, matching the x component shown.
			m_SensitivityBoost.minValue = hls.SpeedBoostRange.Min;
			m_SensitivityBoost.maxValue = hls.SpeedBoostRange.Max;
			m_SensitivityBoost.value = sensitivityBoost.x;
		}

		private void SetSliderSensitivityBoostAfter()
		{
			if (!IsSliderReady(m_SensitivityBoostAfter))
			{
				return;
			}

			Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

			// This slider also takes its range from the horizontal assistant.
			SensitivityAssistantSettings hls = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;

			m_SensitivityBoostAfter.minValue = hls.SpeedBoostAfterRange.Min;
			m_SensitivityBoostAfter.maxValue = hls.SpeedBoostAfterRange.Max;
			m_SensitivityBoostAfter.value = sensitivityBoostAfter.x;
		}

		private void SetSliderMusicVolume()
		{
			m_MusicVolume.value = this.Frontend.GameplayDirector.MusicVolume;
		}

		private void ExitToMainMenu()
		{
			// Unpauses before handing over to the scene's FinishGame with false.
			this.Frontend.GameplayDirector.Pause(false);

			(this.Frontend.Scene as GameScene).FinishGame(false);
		}

		private void SaveGamepadSpecificChanges()
		{
			if (!IsSliderReady(m_SensitivityBoost))
			{
				return;
			}

			if (!IsSliderReady(m_SensitivityBoostAfter))
			{
				return;
			}

			GameplayDirector director = this.Frontend.GameplayDirector;
			if (director.ControllerType != EControllerType.Gamepad)
			{
				return;
			}

			// The current pairs are fetched so that only x changes and y keeps its stored value.
			Vector2 sensitivityBoost = UserSettings.GetSensitivityBoost();
			Vector2 sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

			sensitivityBoost.x = m_SensitivityBoost.value;
			sensitivityBoostAfter.x = m_SensitivityBoostAfter.value;

			director.SetSensitivityBoost(sensitivityBoost);
			director.SetSensitivityBoostAfter(sensitivityBoostAfter);
		}

		private void ShowControlsInInitialState()
		{
			// Volume, then look sensitivity, then the two boost sliders, which skip themselves
			// when hidden.
			SetSliderMusicVolume();

			SetSliderLookSensitivity();

			SetSliderSensitivityBoost();
			SetSliderSensitivityBoostAfter();
		}

		/// <summary>
		/// Returns true while the lock lasts and counts it down as a side effect, so calling it
		/// once per frame matters: 0.1 s lasts about six frames at 60 fps. Unscaled time keeps the
		/// countdown running even if pausing stops scaled time.
		/// </summary>
		private bool GetIsInputLocked()
		{
			if (m_InputLockTime <= 0.0f)
			{
				return false;
			}

			m_InputLockTime = Mathf.Max(0.0f, m_InputLockTime - Time.unscaledDeltaTime);
			return true;
		}

		private static bool IsSliderReady(Slider slider)
		{
			// A slider is ready only if it is present and its own object is active; activeSelf
			// ignores the state of parent objects.
			return slider != null && slider.gameObject.activeSelf;
		}

		#endregion
	}
}
