/*
 * Turns board updating off or on through the controller's DisableBoardUpdate and EnableBoardUpdate
 * calls, which are separate from the pause and resume calls used in Act_SetPause. It finishes
 * immediately.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // ボード状態の停止
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]ボード状態の停止")]
    public class Act_StopBoardUpdate : FsmStateAction
    {
        [Tooltip("チェックを入れると停止。入れないと解除。")]
        public bool m_pause = false;

        public override void Reset()
        {
            m_pause = false;
        }

        public override void OnEnter()
        {
            SetBoardStop();

            Finish();
        }

        /// <summary>
        /// 停止中か
        /// </summary>
        void SetBoardStop()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // When checked, board updates are disabled; when unchecked, they are enabled again.
            if (m_pause)
            {
                igc.DisableBoardUpdate();
            }
            else
            {
                igc.EnableBoardUpdate();
            }
        }
    }
}
