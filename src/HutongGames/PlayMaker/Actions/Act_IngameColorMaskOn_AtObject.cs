/*
 * Same colour-mask highlight as the fixed-position variant, but centred on a scene object found by
 * name plus an offset. OnEnter resolves the object and the mask view and picks the SetColorMask
 * overload for either a UI RectTransform or a plain Transform. It then starts the fade and either
 * finishes at once or lets OnUpdate poll IsFade until the fade ends.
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
    [Tooltip("指定オブジェクトを中心にカラーマスク表示ON")]
	public class Act_IngameColorMaskOn_AtObject : FsmStateAction
    {
        [Tooltip("ハイライト座標の中心にするオブジェクト")]
        [RequiredField]
        public FsmString m_centerObject;

        [Tooltip("ハイライト座標に適用するオフセット")]
        [RequiredField]
        public FsmVector2 m_offset;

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

        private TutorialColorMaskView   m_colorMask  = null;

        public override void Reset()
		{
            m_centerObject = null;
            m_offset = Vector2.zero;
            m_size = new Vector2(100, 100);
            m_color = new Color(0, 0, 0, 0.5f);
            m_blockCenter = false;
            m_fadeTime = 0.0f;
            m_wait = false;
			m_finishEvent = null;
		}

		public override void OnEnter ()
        {
            var go = GameObject.Find(m_centerObject.Value);
            m_colorMask = IngameCustomActionUtil.GetColorMask();

            // A missing object or mask view sends the finish event at once, so the state machine
            // does not stall.
            if (go == null || m_colorMask == null)
            {
                Fsm.Event(m_finishEvent);
                Finish();
                return;
            }
            else
            {
                // UI objects have a RectTransform, which selects the overload that positions the
                // mask in UI space; any other object uses its plain Transform.
                var rect = go.transform as RectTransform;
                if (rect == null)
                {
                    m_colorMask.SetColorMask(go.transform, m_offset.Value, m_size.Value, m_color.Value, m_blockCenter.Value);
                    m_colorMask.SetFadeOut(m_fadeTime.Value);
                }
                else
                {
                    m_colorMask.SetColorMask(rect, m_offset.Value, m_size.Value, m_color.Value, m_blockCenter.Value);
                    m_colorMask.SetFadeOut(m_fadeTime.Value);
                }
            }

            // The null check here can no longer be true after the early return above; finishing
            // still happens when waiting is off or no fade is running.
            if (m_colorMask == null || !m_wait.Value || !m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        public override void OnUpdate ()
        {
            if (!m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
	}
}
