/*
 * Pause menu with look sensitivity and music volume: OnOpen pauses the GameplayDirector and fills
 * the sliders, and OnClose unpauses and writes sensitivity and volume back. Controls are found by
 * child name in OnInitialize, and the look slider positions are fractions of m_MaxLookSensitivity.
 * Music volume is applied on every slider change, sensitivity only on close. With a gamepad the
 * focus is checked every frame; otherwise the highlight graphics are hidden.
 */
using Game.Gameplay;
using Game.Settings;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.GUI
{
	public class PauseView : View
	{
		#region Member Variables
		Slider		m_HorizontalLookSensitivity;
		Slider		m_VerticalLookSensitivity;
		Slider		m_MusicVolume;
		Button		m_ButtonExitToMenu;
		Button		m_ButtonResume;
		Vector2		m_MaxLookSensitivity;

		GameObject  m_LastSelectedGO;
		#endregion

		#region View Interface
		protected override void OnInitialize()
		{
			base.OnInitialize();

			m_HorizontalLookSensitivity			= this.GetComponentInChildren<Slider>("HorizontalLookSensitivitySlider", true);
			m_VerticalLookSensitivity			= this.GetComponentInChildren<Slider>("VerticalLookSensitivitySlider", true);
			m_MusicVolume						= this.GetComponentInChildren<Slider>("MusicVolumeSlider", true);
			m_ButtonResume						= this.GetComponentInChildren<Button>("ButtonResume", true);
			m_ButtonExitToMenu					= this.GetComponentInChildren<Button>("ButtonMainMenu", true);

			m_MaxLookSensitivity				= SettingsManager.Instance.GameSettings.GetSensitivity().Max;

			m_MusicVolume.onValueChanged.AddListener(OnMusicVolumeValueChanged);
			m_ButtonResume.onClick.AddListener(OnButtonResumeClicked);
			m_ButtonExitToMenu.onClick.AddListener(OnButtonMainMenuClicked);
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
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			
			this.Frontend.GameplayDirector.Pause(true);

			SetSliderMusicVolume();
			SetSliderLookSensitivity();

			SetFocus(m_MusicVolume);

			// Without a gamepad no control is given focus, so the highlight graphics are turned
			// off instead.
			if(Frontend.ControllerType != EControllerType.Gamepad)
				DisableControlsHighlights();
		}

		protected override void OnClose()
		{
			// The sliders are 0..1 fractions of the maximum, and clamping to 0.01 keeps
			// sensitivity above zero; for example, a max of (4, 3) with slider values 0.25 and 0
			// gives (1.0, 0.03).
			float newLookSensitivityX	= Mathf.Clamp(m_HorizontalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.x;
			float newLookSensitivityY	= Mathf.Clamp(m_VerticalLookSensitivity.value, 0.01f, 1.0f) * m_MaxLookSensitivity.y;

			GameplayDirector director	= this.Frontend.GameplayDirector; 

			director.Pause(false);
			director.SetLookSensitivity(new Vector2(newLookSensitivityX, newLookSensitivityY));
			director.MusicVolume		= m_MusicVolume.value;

			base.OnClose();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if(Input.GetButtonUp("Cancel"))
			{
				this.Close();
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

		void SetFocus(Selectable selectable)
		{
			//Set Focus
			if(Frontend.ControllerType != EControllerType.Gamepad)
				return;

			selectable.Select();
			// Calling OnSelect with null applies the selected visual state directly, not only the
			// event system selection.
			selectable.OnSelect(null);
		}

		void SetSliderLookSensitivity()
		{
			Vector2 settingsLookSensitivity = UserSettings.GetLookSensitivity();

			// This is the inverse of the scaling in OnClose: a stored 1.0 with a max of 4.0 puts
			// the slider at 0.25.
			m_HorizontalLookSensitivity.value = settingsLookSensitivity.x / m_MaxLookSensitivity.x;
			m_VerticalLookSensitivity.value = settingsLookSensitivity.y / m_MaxLookSensitivity.y;
		}

		void SetSliderMusicVolume()
		{
			m_MusicVolume.value = Frontend.GameplayDirector.MusicVolume;
		}

		void ExitToMainMenu()
		{
			// This path skips Close, so the director is unpaused here instead of in OnClose.
			Frontend.GameplayDirector.Pause(false);

			var scene = Frontend.Scene as GameScene;
			scene.FinishGame(false, true);
		}

		void DisableControlsHighlights()
		{
			EnableHighlight(m_HorizontalLookSensitivity, false);
			EnableHighlight(m_VerticalLookSensitivity, false);
			EnableHighlight(m_MusicVolume, false);
			EnableHighlight(m_ButtonResume, false);
			EnableHighlight(m_ButtonExitToMenu, false);
		}

		static void EnableHighlight(Selectable selectable, bool enable)
		{
			// Deactivating the target graphic's GameObject hides the control's highlight; controls
			// without a target graphic are left as they are.
			Graphic targetGraphic = selectable.targetGraphic;
			if(targetGraphic == null)
				return;

			targetGraphic.gameObject.SetActive(enable);
		}

		void MaintainFocus()
		{
			// A selection is remembered while one exists; once the event system has none, the last
			// one is reselected so gamepad navigation can continue.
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
		#endregion
	}
}
