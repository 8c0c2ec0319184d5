/*
 * Places a coloured screen mask with a highlighted rectangle at a fixed 2D position, then either
 * finishes at once or waits for the mask's fade. OnEnter gets the shared TutorialColorMaskView and
 * configures its position, size, colour and centre blocking before starting the fade. If waiting
 * is requested and a fade is running, OnUpdate polls IsFade until it ends.
 */
using Scramble.InGame;
using Scramble.InGame.Controller;
using Norberex.BaseSystem.Scene;
using PRIVAVO;
using Scramble.InGame.View;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // カラーマスク表示ON
    [ActionCategory("Scramble")]
    [Tooltip("カラーマスク表示ON")]
	public class Act_IngameColorMaskOn : FsmStateAction
    {
        [Tooltip("ハイライト座標の中心")]
        [RequiredField]
        public FsmVector2 m_pos;

        [Tooltip("ハイライトサイズ")]
        [RequiredField]
        public FsmVector2 m_size;

        [Tooltip("マスクカラー")]
        [RequiredField]
        public FsmColor m_color;

        [Tooltip("中心部分の入力をブロックするか")]
        [RequiredField]
        public FsmBool m_blockCenter;

        [Tooltip("フェード時間")]
        [RequiredField]
        public FsmFloat m_fadeTime;

        [Tooltip("チェックを入れるとフェード終了を待つ")]
        public FsmBool m_wait;

        [Tooltip("フェード終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        /// <summary>
        /// Looked up in OnEnter and reused by OnUpdate to poll the fade state.
        /// </summary>
        private TutorialColorMaskView   m_colorMask  = null;

        public override void Reset()
		{
            m_pos = Vector2.zero;
            m_size = new Vector2(100, 100);
            m_color = new Color(0, 0, 0, 0.5f);
            m_blockCenter = false;
            m_fadeTime = 0.0f;
            m_wait = false;
			m_finishEvent = null;
		}

		public override void OnEnter ()
        {
            m_colorMask = IngameCustomActionUtil.GetColorMask();

            if (m_colorMask != null)
            {
                m_colorMask.SetColorMask(m_pos.Value, m_size.Value, m_color.Value, m_blockCenter.Value);
                // The fade is started right after the mask is configured, using m_fadeTime.
                m_colorMask.SetFadeOut(m_fadeTime.Value);
            }

            // Finishes immediately in three cases: no mask view was found, waiting is unchecked,
            // or no fade is in progress, for example with a fade time of 0.
            if (m_colorMask == null || !m_wait.Value || !m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        public override void OnUpdate ()
        {
            // Only reached when OnEnter did not finish, which means a mask view exists and its
            // fade was running.
            if (!m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
	}
}
