/*
 * PlayMaker actions that show and hide the tap cursor and the attention cursor used in in-game
 * tutorials. Each "On" action rotates its cursor, positions it and shows it. The position comes
 * from a named object, a 3D point or a 2D point plus an offset, all passed as FSM variables to the
 * view's SetPosition. Turning either cursor on hides the other one and the drag cursor, so at most
 * one guide cursor is shown by these actions. Every action here finishes during OnEnter.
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
    /// <summary>
    /// Shows the tap cursor at the configured spot and ends at once.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("タップカーソル表示オン")]
    public class Act_TapCursorOn : FsmStateAction
    {
        [Tooltip("表示位置のオブジェクト")]
        public FsmString m_targetObject;

        [Tooltip("表示位置の3D座標")]
        public FsmVector3 m_pos3D;

        [Tooltip("表示位置の2D座標")]
        public FsmVector2 m_pos2D;

        [RequiredField]
        [Tooltip("表示位置に適用するオフセット")]
        public FsmVector2 m_offset;

        [RequiredField]
        [Tooltip("回転")]
        public FsmFloat m_rotation;

        public override void Reset()
        {
            m_targetObject = null;
            m_pos3D = Vector3.zero;
            m_pos2D = Vector2.zero;
            m_offset = Vector2.zero;
            m_rotation = 0f;
        }

        public override void OnEnter()
        {
            TutorialCursorView cursor = IngameCustomActionUtil.GetTapCursor();

            cursor.SetRotation(m_rotation.Value);
            // Passes the FSM variables themselves, leaving SetPosition to decide which of the
            // object, 3D and 2D forms to use.
            cursor.SetPosition(m_targetObject, m_pos3D, m_pos2D, m_offset);
            cursor.SetDisp(true);

            // Hides the attention and drag cursors so the tap cursor is the only guide shown.
            IngameCustomActionUtil.GetAttentionCursor().SetDisp(false);
            IngameCustomActionUtil.GetDragCursor().SetDisp(false);

            Finish();
        }

    }

    [ActionCategory("Scramble")]
    [Tooltip("タップカーソル表示オフ")]
    public class Act_TapCursorOff : FsmStateAction
    {

        public override void OnEnter()
        {
            TutorialCursorView cursor = IngameCustomActionUtil.GetTapCursor();

            cursor.SetDisp(false);

            Finish();
        }

    }

    /// <summary>
    /// Shows the attention cursor; same positioning as the tap cursor, but it hides the tap cursor
    /// instead.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("注目カーソル表示オン")]
    public class Act_AttentionCursorOn : FsmStateAction
    {
        [Tooltip("表示位置のオブジェクト")]
        public FsmString m_targetObject;

        [Tooltip("表示位置の3D座標")]
        public FsmVector3 m_pos3D;

        [Tooltip("表示位置の2D座標")]
        public FsmVector2 m_pos2D;

        [RequiredField]
        [Tooltip("表示位置に適用するオフセット")]
        public FsmVector2 m_offset;

        [RequiredField]
        [Tooltip("回転")]
        public FsmFloat m_rotation;

        public override void Reset()
        {
            m_targetObject = null;
            m_pos3D = Vector3.zero;
            m_pos2D = Vector2.zero;
            m_offset = Vector2.zero;
            m_rotation = 0f;
        }

        public override void OnEnter()
        {
            TutorialCursorView cursor = IngameCustomActionUtil.GetAttentionCursor();

            cursor.SetRotation(m_rotation.Value);
            cursor.SetPosition(m_targetObject, m_pos3D, m_pos2D, m_offset);
            cursor.SetDisp(true);

            // Hides the tap and drag cursors, so turning on attention replaces any other guide.
            IngameCustomActionUtil.GetTapCursor().SetDisp(false);
            IngameCustomActionUtil.GetDragCursor().SetDisp(false);

            Finish();
        }

    }

    /// <summary>
    /// Hides the attention cursor and ends immediately.
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("注目カーソル表示オフ")]
    public class Act_AttentionCursorOff : FsmStateAction
    {

        public override void OnEnter()
        {
            TutorialCursorView cursor = IngameCustomActionUtil.GetAttentionCursor();

            cursor.SetDisp(false);

            Finish();
        }

    }

}
