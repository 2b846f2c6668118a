/*
 * Hint label with localized positive and negative texts. OnInitialize looks both texts up once by
 * their serialized IDs and starts the hint inactive. The visibility properties switch the label
 * text and record which ID is selected. Hide runs OnHide to deactivate the hint, and showing is
 * left to the inherited Show.
 */
namespace Game.GUI
{
	using Game.Attributes;
	using Game.Localization;
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

    public class HUDHintControl : GUIBehaviour
    {
        [Header("Texts")]
        [LocalizeID]
        [SerializeField]
        private int m_PositiveTextID;

        [LocalizeID]
        [SerializeField]
        private int m_NegativeTextID;

		public Sprite[] m_Icons;
		public int[] spriteWidth;
		public int[] spriteHeight;

        private Image m_Icon;
        private Text m_Text;
        private string m_PositiveText;
        private string m_NegativeText;
		
        /// <summary>
        /// ID of the text last put on the label; both Visible getters compare against it, so if the
        /// two IDs are equal, both read true.
        /// </summary>
        private int m_SelectedTextID;

        public bool IsPositiveTextVisible
        {
            get { return m_SelectedTextID == m_PositiveTextID; }
            // Whatever value is assigned, the positive text is put on the label.
            set { SetPositiveText(); }
        }

        public bool IsNegativeTextVisible
        {
            get { return m_SelectedTextID == m_NegativeTextID; }
            // Likewise, any assigned value puts the negative text on the label.
            set { SetNegativeText(); }
        }

		public void Hide()
		{
            OnHide();
		}

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_Icon = GetComponentInChildren<Image>(true);
            m_Text = GetComponentInChildren<Text>(true);

            // The texts are looked up once here and reused for every later switch.
            m_PositiveText = LocalizationManager.Instance.GetText(m_PositiveTextID);
            m_NegativeText = LocalizationManager.Instance.GetText(m_NegativeTextID);
            SetActive(false);
        }

		protected override void OnShow()
		{
			base.OnShow();
		}
		
		protected override void OnHide()
		{
			base.OnHide();
			SetActive(false);
		}

        private void SetPositiveText()
        {
            m_Text.text = m_PositiveText;
            m_SelectedTextID = m_PositiveTextID;
        }

        private void SetNegativeText()
        {
            m_Text.text = m_NegativeText;
            m_SelectedTextID = m_NegativeTextID;
        }

    }
}
