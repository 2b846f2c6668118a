/*
 * Tutorial hint panel. Setting Data fades the current panel out, fills the text and icon from the
 * new data, then fades back in; null data only fades out. A new assignment stops the previous
 * fade, so one fade coroutine runs at a time. Opening and closing reset the canvas alpha to 0.
 */
using System.Collections;
using Game.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
	public class TutorialView : View
	{
		#region Field

		private TutorialData m_Data = null;
		private Text m_Text = null;
		private Image m_Icon = null;
		private CanvasGroup m_CanvasGroup = null;
		[SerializeField]
		private float m_FadeSpeed = 2;
		private Coroutine m_Coroutine = null;

		private Vector2 m_IconSize = Vector2.zero;

		#endregion

		#region Properties

		public TutorialData Data
		{
			get
			{
				return m_Data;
			}
			set
			{
				SetData(value);
			}
		}

		#endregion

		#region Methods

		protected override void OnInitialize()
		{
			base.OnInitialize();

			m_Text = this.GetComponentInChildren<Text>("TextDescription");
			m_Icon = this.GetComponentInChildren<Image>("ImageButton");
			m_CanvasGroup = GetComponentInChildren<CanvasGroup>(true);

			// Original icon size, restored for any data other than Movement.
			m_IconSize = m_Icon.rectTransform.sizeDelta;
		}

		protected override void OnOpened()
		{
			base.OnOpened();

			m_CanvasGroup.alpha = 0f;
		}

		protected override void OnClose()
		{
			base.OnClose();

			m_CanvasGroup.alpha = 0f;
		}

		private void SetData(TutorialData data)
		{
			m_Data = data;

			// The icon size changes only under keyboard and mouse control, where Movement gets a
			// fixed 65 by 65.
			if (InputUtils.IsKeyboardMouseControl())
			{
				if (m_Data != null && m_Data.Type == ETutorialType.Movement)
				{
					m_Icon.rectTransform.sizeDelta = new Vector2(65f, 65f);
				}
				else
				{
					m_Icon.rectTransform.sizeDelta = m_IconSize;
				}
			}

			// Stopping the old fade leaves alpha where it was, and the new fade continues from
			// that value.
			if (m_Coroutine != null)
			{
				StopCoroutine(m_Coroutine);
			}

			m_Coroutine = StartCoroutine(Fade_Coroutine(data, speed: m_FadeSpeed));
		}

		private IEnumerator Fade_Coroutine(TutorialData data, float speed = 2f)
		{
			// At speed 2 each direction of a full fade takes half a second of scaled time.
			while (m_CanvasGroup.alpha > 0)
			{
				m_CanvasGroup.alpha -= Time.deltaTime * speed;
				yield return null;
			}

			if (data == null)
			{
				m_Coroutine = null;
				yield break;
			}

			m_Text.text = Localization.LocalizationManager.Instance.GetText(data.DescriptionID);
			m_Icon.sprite = data.IconButton;
			m_Icon.gameObject.SetActive(m_Icon.sprite != null);

			while (m_CanvasGroup.alpha < 1)
			{
				m_CanvasGroup.alpha += Time.deltaTime * speed;
				yield return null;
			}

			m_Coroutine = null;
		}

		#endregion
	}
}
