/*
 * Pause menu used during gameplay: opening it pauses the GameplayDirector and fills the sliders
 * from stored settings, and closing it unpauses and writes the slider values back. Sliders and
 * buttons are looked up by child name once in OnInitialize, and m_MaxLookSensitivity links slider
 * positions to real look sensitivity in both directions. Music volume is applied live on each
 * slider change, while look sensitivity and, for gamepads, the boost values are committed only in
 * OnClose. In gamepad mode the focus is checked every frame so navigation never lands on nothing.
 */
using Game.Gameplay;
using Game.Settings;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.GUI
{
	public class NintendoPauseView : View
	{
		#region Member Variables
		Slider		m_HorizontalLookSensitivity;
		Slider		m_VerticalLookSensitivity;
		Slider		m_MusicVolume;
		Slider		m_SensitivityBoost;
		Slider		m_SensitivityBoostAfter;

		Toggle		m_ToggleLookAssistant;

		Button		m_ButtonExitToMenu;
		Button		m_ButtonResume;
		Button		m_ButtonResetToDefault;
		/// <summary>
		/// Upper look sensitivity per axis; the look sliders hold a 0..1 fraction of it.
		/// </summary>
		Vector2		m_MaxLookSensitivity;

		GameObject  m_LastSelectedGO;

		PlayerSettings	m_PlayerSettings;
		#endregion

		#region View Interface
		protected override void OnInitialize()
		{
			base.OnInitialize();

			m_HorizontalLookSensitivity			= this.GetComponentInChildren<Slider>("HorizontalLookSensitivity", true);
			m_VerticalLookSensitivity			= this.GetComponentInChildren<Slider>("VerticalLookSensitivity", true);
			m_SensitivityBoost					= this.GetComponentInChildren<Slider>("SensitivityBoost", true);
			m_SensitivityBoostAfter				= this.GetComponentInChildren<Slider>("SensitivityBoostAfter", true);
			m_MusicVolume						= this.GetComponentInChildren<Slider>("MusicVolumeSlider", true);
			m_ButtonResume						= this.GetComponentInChildren<Button>("ButtonResume", true);
			m_ButtonExitToMenu					= this.GetComponentInChildren<Button>("ButtonMainMenu", true);
			m_ButtonResetToDefault				= this.GetComponentInChildren<Button>("ButtonResetToDefault", true);

			m_MaxLookSensitivity				= SettingsManager.Instance.GameSettings.GetSensitivity().Max;

			m_MusicVolume.onValueChanged.AddListener(OnMusicVolumeValueChanged);
			m_ButtonResume.onClick.AddListener(OnButtonResumeClicked);
			m_ButtonExitToMenu.onClick.AddListener(OnButtonMainMenuClicked);
			m_ButtonResetToDefault.onClick.AddListener(OnButtonResetToDefaultClicked);
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			if(m_MusicVolume != null)
				m_MusicVolume.onValueChanged.RemoveAllListeners();
			
			if(m_ButtonResume != null)
				m_ButtonResume.onClick.RemoveAllListeners();
			
			if(m_ButtonExitToMenu != null)
				m_ButtonExitToMenu.onClick.RemoveAllListeners();

			if(m_ButtonResetToDefault != null)
				m_ButtonResetToDefault.onClick.RemoveAllListeners();
			
			if(m_ToggleLookAssistant != null)
				m_ToggleLookAssistant.onValueChanged.RemoveAllListeners();
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			GameplayDirector			director 			= Frontend.GameplayDirector;
			// Must be set before ShowControlsInInitialState, whose boost slider setters read their
			// ranges from it.
			m_PlayerSettings							  = director.GameSettings.Player;


			director.Pause(true);


			ShowControlsInInitialState();
		}

		protected override void OnClose()
		{
			// Clamping to 0.01 keeps sensitivity above zero; for example, a max of (4, 3) with
			// sliders at 0.5 and 0.0 gives (2.0, 0.03).
			float newLookSensitivityX	= Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
			float newLookSensitivityY	= Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

			GameplayDirector director	= Frontend.GameplayDirector;

			director.Pause(false);
			director.SetLookSensitivity(new Vector2(newLookSensitivityX, newLookSensitivityY));
			director.MusicVolume		= m_MusicVolume.value;

			// Boost values are saved only when the director reports a gamepad; see
			// SaveGamepadSpecificChanges.
			SaveGamepadSpecificChanges();

			base.OnClose();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			// Cancel on release closes the menu through OnClose, so the values are saved just as
			// with Resume.
			if(Input.GetButtonUp("Cancel"))
			{
				Close();
			}

			if(Frontend.ControllerType == EControllerType.Gamepad)
			{
				MaintainFocus();
			}
		}
		#endregion

		#region Utils
		void OnMusicVolumeValueChanged(float value)
		{
			Frontend.GameplayDirector.MusicVolume = value;
		}

		void OnButtonMainMenuClicked()
		{
			ExitToMainMenu();
		}

		void OnButtonResumeClicked()
		{
			Close();
		}

		void OnButtonResetToDefaultClicked()
		{
			Frontend.GameplayDirector.ResetOptionsToDefault();

			// The controls are refilled after the reset so they show the restored defaults.
			ShowControlsInInitialState();
		}

		void SetFocus(Selectable selectable)
		{
			//Set Focus
			if(Frontend.ControllerType != EControllerType.Gamepad)
				return;

			selectable.Select();
			selectable.OnSelect(null);
		}

		void SetSliderLookSensitivity()
		{
			Vector2 settingsLookSensitivity = UserSettings.GetLookSensitivity();
			// This is the inverse of OnClose's scaling: a stored 2.0 with a max of 4.0 puts the
			// slider at 0.5.
			m_HorizontalLookSensitivity.value = settingsLookSensitivity.x / m_MaxLookSensitivity.x;
			m_VerticalLookSensitivity.value = settingsLookSensitivity.y / m_MaxLookSensitivity.y;
		}

		void SetSliderSensitivityBoost()
		{
			Vector2 settingsSensitivityBoost = UserSettings.GetSensitivityBoost();
			var		settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;
			// The range is set before the value because a Slider clamps its value to the current
			// min and max; in the other order, a stored value could be clipped by the old range.
			m_SensitivityBoost.minValue = settings.SpeedBoostRange.Min;
			m_SensitivityBoost.maxValue = settings.SpeedBoostRange.Max;
			// Only the x component is shown; y stays as stored and is kept by
			// SaveGamepadSpecificChanges.
			m_SensitivityBoost.value = settingsSensitivityBoost.x;
		}

		void SetSliderSensitivityBoostAfter()
		{
			Vector2 settingsSensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();
			var   settings = m_PlayerSettings.GamepadSettings.HorizontalLookAssistant;
			m_SensitivityBoostAfter.minValue = settings.SpeedBoostAfterRange.Min;
			m_SensitivityBoostAfter.maxValue = settings.SpeedBoostAfterRange.Max;
			m_SensitivityBoostAfter.value = settingsSensitivityBoostAfter.x;
		}

		void SetSliderMusicVolume()
		{
			m_MusicVolume.value = Frontend.GameplayDirector.MusicVolume;
		}

		void ExitToMainMenu()
		{
			// This path leaves without calling Close, so the director is unpaused here instead of
			// in OnClose.
			Frontend.GameplayDirector.Pause(false);

			(Frontend.Scene as GameScene).FinishGame(false, true);
		}

		void MaintainFocus()
		{
			// A current selection is remembered; when the event system has none, the last
			// remembered control is reselected.
			GameObject		go = EventSystem.current.currentSelectedGameObject;
			if(go != null)
				m_LastSelectedGO = go;
			else
				FocusLastSelectedGameObject();
		}

		void FocusLastSelectedGameObject()
		{
			if(m_LastSelectedGO == null)
				return;

			Selectable		selectable = m_LastSelectedGO.GetComponent<Selectable>();
			selectable.Select();
			selectable.OnSelect(null);
		}

		void SaveGamepadSpecificChanges()
		{
			var director = Frontend.GameplayDirector;
			if(director.ControllerType != EControllerType.Gamepad)
				return;

			// The stored boosts are read so their y components survive; only x is replaced by the
			// slider values.
			var sensitivityBoost = UserSettings.GetSensitivityBoost();
			var sensitivityBoostAfter = UserSettings.GetSensitivityBoostAfter();

			sensitivityBoost.x = m_SensitivityBoost.value;
			sensitivityBoostAfter.x = m_SensitivityBoostAfter.value;

			director.SetSensitivityBoost(sensitivityBoost);
			director.SetSensitivityBoostAfter(sensitivityBoostAfter);


		}

		void ShowControlsInInitialState()
		{
			SetSliderMusicVolume();
			SetSliderLookSensitivity();
			SetSliderSensitivityBoost();
			SetSliderSensitivityBoostAfter();
			// Focus goes to the music slider, but SetFocus does nothing unless a gamepad is in
			// use.
			SetFocus(m_MusicVolume);
		}
		#endregion
	}
}
