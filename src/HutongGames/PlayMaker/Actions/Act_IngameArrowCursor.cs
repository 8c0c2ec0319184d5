/*
 * PlayMaker actions that show, place and animate the in-game tutorial arrow cursor, and hide it.
 * Both "On" actions get the shared TutorialArrowView from IngameCustomActionUtil and set its
 * sprite, bobbing and rotation. Each then either pins the arrow in place or starts a move,
 * depending on whether an end position is given. The position comes from a named RectTransform in
 * one action and from a plain 2D point in the other. An action leaves its state at once unless it
 * should wait for a single, non-looping move to end; in that case OnUpdate polls the view's
 * Finished flag.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using static YTween;

using Scramble.Game;
using Scramble.InGame;
using Scramble.InGame.View;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Variant that starts the arrow at a scene object found by name, shifted by m_startOffset.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]矢印カーソル表示オン")]
    public class Act_IngameArrowCursorOn_AtObject : FsmStateAction
    {
        [RequiredField]
        [Tooltip("画像タイプ")]
        public FsmInt m_imageType;

        [RequiredField]
        [Tooltip("上下移動")]
        public FsmBool m_upDown;

        [RequiredField]
        [Tooltip("回転")]
        public FsmFloat m_rotatation;

        [RequiredField]
        [Tooltip("移動開始位置のオブジェクト")]
        public FsmString m_startObject;

        [RequiredField]
        [Tooltip("移動開始位置に適用するオフセット")]
        public FsmVector2 m_startOffset;

        [RequiredField]
        [Tooltip("チェックを入れると相対移動")]
        public FsmBool m_relative;

        [RequiredField]
        [Tooltip("移動時間")]
        public FsmFloat m_moveTime;

        [Tooltip("移動終了位置")]
        public FsmVector2 m_endPos;
        
        [Tooltip("移動タイプ")]
        public LoopType m_loopType = LoopType.Loop;
        
        [Tooltip("チェックを入れると移動終了を待つ(Onceのみ有効)")]
        public FsmBool m_wait;

        [Tooltip("移動終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        /// <summary>
        /// The shared arrow view, fetched again on each entry.
        /// </summary>
        private TutorialArrowView m_arrowCursor;
        /// <summary>
        /// True when this entry started a movement; only then can the action wait for completion.
        /// </summary>
        private bool m_move;

        public override void Reset()
        {
            m_imageType = 0;
            m_upDown = true;
            m_rotatation = 0;
            m_startObject = null;
            m_startOffset = Vector2.zero;
            m_relative = false;
            m_moveTime = 1f;
            m_endPos = Vector2.zero;
            // Reset leaves the end position in variable mode with no variable bound.
            // NamedVariable.IsNullOrNone then holds, so the arrow stays still unless an end
            // position is assigned.
            m_endPos.UseVariable = true;
            m_wait = false;
            m_finishEvent = null;
        }

        public override void OnEnter()
        {
            m_arrowCursor = IngameCustomActionUtil.GetArrowCursor();

            if (m_arrowCursor != null)
            {
                m_arrowCursor.SetImageSprite(m_imageType.Value);
                m_arrowCursor.SetUpDown(m_upDown.Value);
                m_arrowCursor.SetRotation(m_rotatation.Value);

                // The start object is looked up by name on every entry. A missing object, or one
                // without a RectTransform, makes the action fire its finish event and end without
                // showing the arrow.
                GameObject gameObject = GameObject.Find(m_startObject.Value);
                RectTransform startObject = null;

                if(gameObject != null)
                {
                    startObject = gameObject.transform as RectTransform;
                }

                if (startObject == null)
                {
                    Fsm.Event(m_finishEvent);
                    Finish();

                    return;
                }

                // With no end position, the arrow is placed at the start object plus the offset.
                // Otherwise SetMove animates it, and the relative flag is passed on for the view
                // to apply.
                if (NamedVariable.IsNullOrNone(m_endPos))
                {
                    m_arrowCursor.SetPosition(startObject, m_startOffset.Value);
                    m_move = false;
                }
                else
                {
                    m_arrowCursor.SetMove(startObject, m_startOffset.Value, m_endPos.Value, m_relative.Value, m_moveTime.Value, m_loopType);
                    m_move = true;
                }
                
                m_arrowCursor.SetDisp(true);
            }

            // Stays active only when all three hold: waiting is on, the loop type is Once, and a
            // move was started. A looping move never ends, so waiting on one is ignored.
            if (!m_wait.Value || m_loopType != LoopType.Once || !m_move)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // Reached only while waiting on a Once move; fires the finish event when the view
            // reports the move is done.
            if (m_arrowCursor.Finished)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
    }

    /// <summary>
    /// Same as the action above, but the start is a plain 2D position rather than a scene object.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]矢印カーソル表示オン")]
    public class Act_IngameArrowCursorOn : FsmStateAction
    {
        [RequiredField]
        [Tooltip("画像タイプ")]
        public FsmInt m_imageType;

        [RequiredField]
        [Tooltip("上下移動")]
        public FsmBool m_upDown;

        [RequiredField]
        [Tooltip("回転")]
        public FsmFloat m_rotatation;

        [RequiredField]
        [Tooltip("移動開始位置")]
        public FsmVector2 m_startPos;

        [RequiredField]
        [Tooltip("チェクを入れると相対移動")]
        public FsmBool m_relative;

        [RequiredField]
        [Tooltip("移動時間")]
        public FsmFloat m_moveTime;

        [Tooltip("移動終了位置")]
        public FsmVector2 m_endPos;

        [Tooltip("移動タイプ")]
        public LoopType m_loopType = LoopType.Loop;

        [Tooltip("チェックを入れると移動終了を待つ(Onceのみ有効)")]
        public FsmBool m_wait;

        [Tooltip("フェード終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        private TutorialArrowView m_arrowCursor;
        private bool m_move;

        public override void Reset()
        {
            m_imageType = 0;
            m_upDown = true;
            m_rotatation = 0;
            m_startPos = Vector2.zero;
            m_relative = false;
            m_moveTime = 1f;
            m_endPos = Vector2.zero;
            m_endPos.UseVariable = true;
            m_wait = false;
            m_finishEvent = null;
        }

        public override void OnEnter()
        {
            m_arrowCursor = IngameCustomActionUtil.GetArrowCursor();

            if (m_arrowCursor != null)
            {
                m_arrowCursor.SetImageSprite(m_imageType.Value);
                m_arrowCursor.SetUpDown(m_upDown.Value);
                m_arrowCursor.SetRotation(m_rotatation.Value);

                if (NamedVariable.IsNullOrNone(m_endPos))
                {
                    m_arrowCursor.SetPosition(m_startPos.Value);
                    m_move = false;
                }
                else
                {
                    // In relative mode the end point is an offset from the start. For example,
                    // start (100, 50) with end (0, -30) moves to (100, 20).
                    if (m_relative.Value)
                    {
                        m_arrowCursor.SetMove(m_startPos.Value, m_startPos.Value + m_endPos.Value, m_moveTime.Value, m_loopType);
                    }
                    else
                    {
                        m_arrowCursor.SetMove(m_startPos.Value, m_endPos.Value, m_moveTime.Value, m_loopType);
                    }

                    m_move = true;
                }
            
                m_arrowCursor.SetDisp(true);
            }

            // Same completion rule as the object-based action: it waits only for a single,
            // non-looping move that actually started.
            if (!m_wait.Value || m_loopType != LoopType.Once || !m_move)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (m_arrowCursor.Finished)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
    }

    /// <summary>
    /// Hides the shared arrow if it exists and always ends immediately.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]矢印カーソル表示オフ")]
    public class Act_IngameArrowCursorOff : FsmStateAction
    {
        private TutorialArrowView m_arrowCursor;

        public override void OnEnter()
        {
            m_arrowCursor = IngameCustomActionUtil.GetArrowCursor();

            if (m_arrowCursor != null)
            {
                m_arrowCursor.SetDisp(false);
            }

            Finish();
        }

    }
    
}
