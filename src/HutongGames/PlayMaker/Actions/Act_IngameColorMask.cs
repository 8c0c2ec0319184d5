/*
 * PlayMaker actions that fade the in-game tutorial color mask in or out. The "On" action centres a
 * highlight on a 3D position with an offset, size, tint and optional input blocking, then starts
 * the view's SetFadeOut. The "Off" action starts SetFadeIn. Both finish at once unless told to
 * wait, in which case OnUpdate polls IsFade until the fade ends and then fires the finish event.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using Scramble.Game;
using Scramble.InGame;
using Scramble.InGame.View;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Scramble")]
    [Tooltip("指定3D座標を中心にカラーマスク表示ON")]
    public class Act_IngameColorMaskOn_At3DPos : FsmStateAction
    {
        [RequiredField]
        [Tooltip("ハイライト座標の中心")]
        public FsmVector3 m_pos;

        [RequiredField]
        [Tooltip("ハイライト座標に適用するオフセット")]
        public FsmVector2 m_offset;

        [RequiredField]
        [Tooltip("ハイライトサイズ")]
        public FsmVector2 m_size;

        [RequiredField]
        [Tooltip("マスクカラー")]
        public FsmColor m_color;

        [RequiredField]
        [Tooltip("中心部分の入力をブロックするか")]
        public FsmBool m_blockCenter;

        [RequiredField]
        [Tooltip("フェード時間")]
        public FsmFloat m_fadeTime;

        [Tooltip("チェックを入れるとフェード終了を待つ")]
        public FsmBool m_wait;

        [Tooltip("フェード終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        private TutorialColorMaskView m_colorMask;

        public override void Reset()
        {
            m_pos = Vector3.zero;
            m_offset = Vector2.zero;
            // Defaults: a 100 by 100 highlight under a half-transparent black mask, with no fade
            // time.
            m_size = new Vector2(100f, 100f);
            m_color = new Color(0, 0, 0, 0.5f);
            m_blockCenter = false;
            m_fadeTime = 0f;
            m_wait = false;
            m_finishEvent = null;
        }

        public override void OnEnter()
        {
            m_colorMask = IngameCustomActionUtil.GetColorMask();

            // Without a mask view, the finish event still fires so the state machine moves on.
            if (m_colorMask == null)
            {
                Fsm.Event(m_finishEvent);
                Finish();

                return;
            }

            // The highlight is configured before the fade starts, so the fade begins from the new
            // layout.
            m_colorMask.SetColorMask(m_pos.Value, m_offset.Value, m_size.Value, m_color.Value, m_blockCenter.Value);
            m_colorMask.SetFadeOut(m_fadeTime.Value);

            // Waits only when asked to and while a fade is still running. With a zero fade time,
            // IsFade may already be false, and the action ends right away.
            if (m_colorMask == null || !m_wait.Value || !m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        /// <summary>
        /// Polled each frame only while waiting; ends as soon as the mask stops fading.
        /// </summary>
        public override void OnUpdate()
        {
            if (!m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
    }

    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]カラーマスク表示OFF")]
    public class Act_IngameColorMaskOff : FsmStateAction
    {
        [RequiredField]
        [Tooltip("フェード時間")]
        public FsmFloat m_fadeTime;

        /// <summary>
        /// Unlike the other actions, this is a plain bool, so it is set in the inspector and cannot
        /// be bound to an FSM variable.
        /// </summary>
        [Tooltip("チェックを入れるとフェード終了を待つ")]
        public bool m_wait;

        [Tooltip("フェード終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        private float m_timeCounter;
        private TutorialColorMaskView m_colorMask;

        public override void Reset()
        {
            m_fadeTime = 0f;
            m_wait = false;
            m_finishEvent = null;
        }

        public override void OnEnter()
        {
            m_colorMask = IngameCustomActionUtil.GetColorMask();

            if(m_colorMask != null)
            {
                // Starts the fade only when the mask view exists; without it the check below ends
                // the action immediately.
                m_colorMask.SetFadeIn(m_fadeTime.Value);
            }

            // Same completion rule as the "On" action: it waits only while a fade is running and
            // waiting was requested.
            if (m_colorMask == null || !m_wait || !m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (!m_colorMask.IsFade())
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

    }

}
