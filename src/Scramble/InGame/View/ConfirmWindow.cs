/*
 * Confirmation dialog that exposes its OK and Cancel buttons as public fields, so callers can
 * attach handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

namespace Scramble.InGame.View
{
    /// <summary>
    /// 確認ウィンドウ
    /// </summary>
    public class ConfirmWindow : DialogBase
    {
        public Button OkButton;
        public Button CancelButton;
    }
}
