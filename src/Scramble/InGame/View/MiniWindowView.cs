/*
 * A small window with a text label and a horizontal row of eight card icon objects, exposed
 * through read-only properties. Show and Hide toggle the whole window. HideIcons turns every icon
 * off and sets the row spacing to zero. ShowIcon only restores a spacing of 50; activating the
 * wanted icons is left to other code through the properties.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Sound;

namespace Scramble.InGame.View
{
    public class MiniWindowView : MonoBehaviour
    {
		[SerializeField]
		private Text m_text;
		[SerializeField]
		private HorizontalLayoutGroup m_layoutGroup;
		[SerializeField]
		private GameObject m_card_1_1;
		[SerializeField]
		private GameObject m_card_1_2;
		[SerializeField]
		private GameObject m_card_1_3;
		[SerializeField]
		private GameObject m_card_2_1;
		[SerializeField]
		private GameObject m_card_2_2;
		[SerializeField]
		private GameObject m_card_2_3;
		[SerializeField]
		private GameObject m_card_2_4;
		[SerializeField]
		private GameObject m_card_us;

		public GameObject card_1_1
		{
			get { return m_card_1_1; }
		}
		public GameObject card_1_2
		{
			get { return m_card_1_2; }
		}
		public GameObject card_1_3
		{
			get { return m_card_1_3; }
		}
		public GameObject card_2_1
		{
			get { return m_card_2_1; }
		}
		public GameObject card_2_2
		{
			get { return m_card_2_2; }
		}
		public GameObject card_2_3
		{
			get { return m_card_2_3; }
		}
		public GameObject card_2_4
		{
			get { return m_card_2_4; }
		}
		public GameObject card_us
		{
			get { return m_card_us; }
		}

        public void Show()
        {
            this.gameObject.SetActive( true );
        }

        public void Hide()
        {
            this.gameObject.SetActive( false );
        }

		public void HideIcons()
		{
			m_card_1_1.SetActive( false );
			m_card_1_2.SetActive( false );
			m_card_1_3.SetActive( false );
			m_card_2_1.SetActive( false );
			m_card_2_2.SetActive( false );
			m_card_2_3.SetActive( false );
			m_card_2_4.SetActive( false );
			m_card_us.SetActive( false );
			m_layoutGroup.spacing = 0;
		}

		public void ShowIcon()
		{
			m_layoutGroup.spacing = 50;
		}

		public void SetText( string txt )
		{
			m_text.text = txt;
		}

		public void ResizeRequest()
		{			
			// Turning the text object off and on again re-runs its enable handling, which makes
			// Unity recalculate the label's layout.
			m_text.gameObject.SetActive( false );
			m_text.gameObject.SetActive( true );
		}
    }
}
