/*
 * Shows or hides the lord spell card and each of the four hand cards for a tutorial step, applying
 * every setting in OnEnter and finishing immediately.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // デッキのカード可視設定
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]デッキのカード可視設定")]
	public class Act_SetCardVisible : FsmStateAction
	{
		[Tooltip("チェックを外すとロードスペルの表示が消えます")]
        public bool m_lordSpell;

		[Tooltip("チェックを外すと対応する手札の表示が消えます")]
        public bool m_card1;

        [Tooltip("チェックを外すと対応する手札の表示が消えます")]
        public bool m_card2;

        [Tooltip("チェックを外すと対応する手札の表示が消えます")]
        public bool m_card3;

        [Tooltip("チェックを外すと対応する手札の表示が消えます")]
        public bool m_card4;

		/// <summary>
		/// All five cards default to visible.
		/// </summary>
		public override void Reset()
		{
			m_lordSpell = true;
			m_card1 = true;
			m_card2 = true;
			m_card3 = true;
			m_card4 = true;
		}

		public override void OnEnter ()
		{
			SetCardVisible();

			Finish();
		}

        /// <summary>
        /// カードの可視を設定
        /// </summary>
        void SetCardVisible()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // Hiding the lord spell takes two steps: deactivating its view object and disabling
            // its usBG component, both driven by the same flag.
            igc.viewManager.lsCardView.gameObject.SetActive(m_lordSpell);
            igc.viewManager.lsCardView.usBG.enabled = m_lordSpell;

            // Hand slots 0 to 3 map to m_card1 to m_card4 in order.
            igc.viewManager.deckView.SetCardVisible(0,m_card1);
            igc.viewManager.deckView.SetCardVisible(1, m_card2);
            igc.viewManager.deckView.SetCardVisible(2, m_card3);
            igc.viewManager.deckView.SetCardVisible(3, m_card4);
        }
    }
}
