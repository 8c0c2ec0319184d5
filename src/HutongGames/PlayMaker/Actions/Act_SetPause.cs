/*
 * Pauses or resumes the board update loop through the in-game controller and finishes immediately.
 * When there is no controller, nothing changes.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // ポーズON・OFF
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]ポーズON・OFF")]
	public class Act_SetPause : FsmStateAction
	{
		[Tooltip("チェックを入れるとポーズ。入れないと解除。")]
        public bool m_pause = false;

		public override void Reset()
		{
			m_pause = false;
		}

		public override void OnEnter ()
		{
			SetPause();

			Finish();
		}

        /// <summary>
        /// ポーズ変更
        /// </summary>
        void SetPause()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // Pausing first deselects the currently selected card in the footer, so no card stays
            // picked up while the board is stopped.
            if (m_pause)
            {
                igc.footerView.DeselectCard(true);
                igc.PauseBoardUpdate();
            }
            else
            {
                // Resuming does not touch the card selection.
                igc.ResumeBoardUpdate();
            }
        }
    }
}
