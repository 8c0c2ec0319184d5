/*
 * PlayMaker actions that show or hide the tutorial drag cursor, which animates between a start
 * point and an end point. Each point may be given as a named object, a 3D position or a 2D
 * position plus an offset. The FSM variables themselves are handed to the view's SetMove, which
 * resolves them. Turning the drag cursor on also hides the attention and tap cursors, so only this
 * guide is visible. A completion callback from the view sets a flag, which OnUpdate checks to fire
 * the finish event when the action waits.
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
    [Tooltip("ドラッグカーソル表示オン")]
    public class Act_DragCursorOn : FsmStateAction
    {
        [Tooltip("開始位置のオブジェクト")]
        public FsmString m_startObject;

        [Tooltip("開始位置の3D座標")]
        public FsmVector3 m_startPos3D;

        [Tooltip("開始位置の2D座標")]
        public FsmVector2 m_startPos2D;

        [RequiredField]
        [Tooltip("開始位置に適用するオフセット")]
        public FsmVector2 m_startOffset;

        [Tooltip("終了位置のオブジェクト")]
        public FsmString m_endObject;

        [Tooltip("終了位置の3D座標")]
        public FsmVector3 m_endPos3D;

        [Tooltip("終了位置の2D座標")]
        public FsmVector2 m_endPos2D;

        [RequiredField]
        [Tooltip("終了位置に適用するオフセット")]
        public FsmVector2 m_endOffset;

        [RequiredField]
        [Tooltip("移動時間")]
        public FsmFloat m_moveTime;

        [Tooltip("ループするか？")]
        public FsmBool m_loop;

        [RequiredField]
        [Tooltip("ループ時、一回ごとのウェイト")]
        public FsmFloat m_loopWait;

        [RequiredField]
        [Tooltip("回転")]
        public FsmFloat m_rotation;

        [Tooltip("チェックを入れると移動終了を待つ(Onceのみ有効)")]
        public FsmBool m_wait;

        [Tooltip("移動終了時に発生させたいイベント")]
        public FsmEvent m_finishEvent;

        /// <summary>
        /// Set by the completion callback passed to SetMove and cleared on each entry, so a result
        /// from an earlier run is not reused.
        /// </summary>
        private bool m_finished;

        public override void Reset()
        {
            m_startObject = null;
            m_startPos3D = Vector3.zero;
            m_startPos2D = Vector2.zero;
            m_startOffset = Vector2.zero;

            m_endObject = null;
            m_endPos3D = Vector3.zero;
            m_endPos2D = Vector2.zero;
            m_endOffset = Vector2.zero;

            m_moveTime = 1f;

            m_loop = false;
            m_loopWait = 0f;

            m_rotation = 0f;
        }

        public override void OnEnter()
        {
            TutorialDragCursorView cursor = IngameCustomActionUtil.GetDragCursor();

            m_finished = false;

            // Rotation and visibility are applied before the move starts.
            cursor.SetRotation(m_rotation.Value);
            cursor.SetDisp(true);
            // The FSM wrappers are passed rather than their values, so the view receives all three
            // forms of each point.
            cursor.SetMove(
                                m_startObject, m_startPos3D, m_startPos2D, m_startOffset,
                                m_endObject, m_endPos3D, m_endPos2D, m_endOffset,
                                m_moveTime.Value, m_loop.Value, m_loopWait.Value, () => { m_finished = true; }
                            );
            // Hands the drag cursor the in-game controller, taken from the same utility as the
            // cursor views.
            cursor.SetIngameController(IngameCustomActionUtil.GetIngameController());

            // Hides the other two guide cursors so that only one is shown at a time.
            IngameCustomActionUtil.GetAttentionCursor().SetDisp(false);
            IngameCustomActionUtil.GetTapCursor().SetDisp(false);

            // A looping drag never calls back, so the action ends at once whenever looping is on
            // or waiting is off; the finish event is fired only through OnUpdate.
            if (!m_wait.Value || m_loop.Value)
            {
                Finish();
            }
        }

        /// <summary>
        /// Runs only while waiting on a single drag; fires the event once the view's callback has
        /// set the flag.
        /// </summary>
        public override void OnUpdate()
        {
            if (m_finished)
            {
                Fsm.Event(m_finishEvent);
                Finish();
            }
        }
    }

    [ActionCategory("Scramble")]
    [Tooltip("ドラッグカーソル表示オフ")]
    public class Act_DragCursorOff : FsmStateAction
    {
        public override void OnEnter()
        {
            TutorialDragCursorView cursor = IngameCustomActionUtil.GetDragCursor();

            // Hides the drag cursor and ends immediately.
            cursor.SetDisp(false);

            Finish();
        }
    }

}
