/*
 * Lets the player pick Normal or Dark game mode by d-pad, dedicated mode buttons or UI, then plays
 * the chosen character's attack animation and sound before moving on. A pick goes through
 * SelectNormalMode or SelectDarkMode, which set LastSelected and call SelectMode. SelectMode
 * writes UserSettings.GameMode and starts GoNext_Coroutine, which calls Next(true) after the wait.
 * m_IsWaitingForNextView stays set for the whole wait and blocks further picks and Back until
 * OnOpened or OnClose clears it.
 */
using UnityEngine;

namespace Game.GUI
{
	public class NintendoModeSelectionView : NintendoBaseView
	{
		#region CharacterData [Serializable]
		[System.Serializable]
		class CharacterData
		{
			public Animator Animator;
			public int		AttackAnim;
			public AudioClip Sound;
		}
		#endregion

		#region Member Variables
		[SerializeField]
		CharacterData	m_CharacterDark;
		[SerializeField]
		CharacterData	m_CharacterNormal;

		[SerializeField]
		UnityEngine.UI.Button	m_ButtonNormal;
		[SerializeField]
		UnityEngine.UI.Button	m_ButtonDark;

		[SerializeField]
		float					m_WaitForAnimation = 2.0f;
		Coroutine				m_GoNextCoroutine;
		bool					m_IsWaitingForNextView;
		#endregion

		#region MonoBehaviour Interface
		protected override void OnInitialize()
		{
			base.OnInitialize();

			RegisterButtonListeners();
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			UnRegisterButtonListeners();
		}

		protected override void OnNext()
		{
			base.OnNext();

			Frontend.Show<NintendoDifficultyView>();
		}

		protected override void OnBack()
		{
			if(m_IsWaitingForNextView)
				return;

			base.OnBack();

			Frontend.Show<NintendoMainMenuView>();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			if(!IsControlEnabled)
				return;

			if(m_IsWaitingForNextView)
				return;

			// Values between -0.1 and 0.1 are a dead zone, so a resting stick selects nothing;
			// right highlights Dark and left highlights Normal, without committing a mode.
			float axis = Input.GetAxis("DpadX");

			if(axis > 0.1f)
			{
				SelectControl(m_ButtonDark);
			}
			if(axis < -0.1f)
			{
				SelectControl(m_ButtonNormal);
			}

			// These buttons both highlight and commit a mode; the return keeps a single frame from
			// starting two selections.
			if(Input.GetButtonDown("NormalMode"))
			{
				SelectControl(m_ButtonNormal);
				SelectNormalMode();
				return;
			}

			if(Input.GetButtonDown("DarkMode"))
			{
				SelectControl(m_ButtonDark);
				SelectDarkMode();
				return;
			}
		}

		void SelectControl(UnityEngine.UI.Selectable control)
		{
			control.Select();
			// Calling OnSelect with null applies the selected visual state directly, so the
			// highlight shows even without a pointer event.
			control.OnSelect(null);
			LastSelected = control;
		}
		#endregion

		#region NintendoBaseView Interface
		protected override void OnOpened()
		{
			base.OnOpened();

			m_IsWaitingForNextView = false;

			EnableButtons(true);
		}

		protected override void OnClose()
		{
			base.OnClose();

			m_IsWaitingForNextView = false;
		}
		#endregion

		#region Interface
		public void SetBoBi()
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
				{
					jo.Call("ShowPause");
				}
			}


			SelectNormalMode();
		}

		void SelectNormalMode()
		{
			if(!IsControlEnabled)
				return;

			if(m_IsWaitingForNextView)
				return;

			LastSelected = m_ButtonNormal;

			SelectMode(EGameMode.Normal);
		}

		void SelectDarkMode()
		{
			if(!IsControlEnabled)
				return;

			if(m_IsWaitingForNextView)
				return;

			LastSelected = m_ButtonDark;

			SelectMode(EGameMode.Dark);
		}

		void SelectMode(EGameMode mode)
		{
			PlayClickSound();
			UserSettings.GameMode = mode;

			// Stopping any running coroutine keeps only one pending transition.
			if(m_GoNextCoroutine != null)
				StopCoroutine(m_GoNextCoroutine);

			m_GoNextCoroutine = StartCoroutine(GoNext_Coroutine(mode));
			m_IsWaitingForNextView = true;

			EnableButtons(false);
		}
		#endregion

		#region Utils

		System.Collections.IEnumerator GoNext_Coroutine(EGameMode mode)
		{
			CharacterData data = mode == EGameMode.Normal ? m_CharacterNormal : m_CharacterDark;
			// The reset to 0 and the one-frame wait let the animator see a change even when the
			// same AttackAnim value was set last time.
			data.Animator.SetInteger("Attack", 0);
			yield return null;

			data.Animator.SetInteger("Attack", data.AttackAnim);
			Frontend.AudioSource.PlayOneShot(data.Sound);

			yield return new WaitForSeconds(m_WaitForAnimation);
			data.Animator.SetInteger("Attack", 0);
			Next(true);

			m_GoNextCoroutine = null;
		}

		void RegisterButtonListeners()
		{
		}

		void UnRegisterButtonListeners()
		{
			if(m_ButtonNormal != null)
				m_ButtonNormal.onClick.RemoveAllListeners();

			if(m_ButtonDark != null)
				m_ButtonDark.onClick.RemoveAllListeners();
		}

		void EnableButtons(bool enable)
		{

		}
		#endregion
	}
}
