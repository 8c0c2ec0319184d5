/*
 * Enables or disables the lord spell card and each of the four hand cards for a tutorial step,
 * applying every setting in OnEnter and finishing immediately.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // デッキのカード有効設定
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]デッキのカード有効設定")]
	public class Act_SetCardEnable : FsmStateAction
	{
		[Tooltip("チェックを外すとロードスペルが使えなくなります")]
		public bool m_lordSpell;

		[Tooltip("チェックを外すと対応する手札が使えなくなります")]
		public bool m_card1;

        [Tooltip("チェックを外すと対応する手札が使えなくなります")]
        public bool m_card2;

        [Tooltip("チェックを外すと対応する手札が使えなくなります")]
        public bool m_card3;

        [Tooltip("チェックを外すと対応する手札が使えなくなります")]
        public bool m_card4;

		/// <summary>
		/// All five cards default to usable.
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
			SetCardEnable();

			Finish();
		}

        /// <summary>
        /// カードの有効を設定
        /// </summary>
        void SetCardEnable()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // The flag is inverted, so an unchecked lord spell forces no-drag on its card view.
            igc.viewManager.lsCardView.SetForceCantDrag(!m_lordSpell);

            // Hand slots 0 to 3 map to m_card1 to m_card4 in order.
            igc.viewManager.deckView.SetCardEnable(0, m_card1);
            igc.viewManager.deckView.SetCardEnable(1, m_card2);
            igc.viewManager.deckView.SetCardEnable(2, m_card3);
            igc.viewManager.deckView.SetCardEnable(3, m_card4);
        }
    }
}
