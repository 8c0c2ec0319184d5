using System;
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 変更アイテムのダイアログ.
/// </summary>
public class Dialog_ChangeTextItem : DialogCommon
{
    /// <summary>
    /// 変更前のテキスト.
    /// </summary>
    public Text txt_Before;
    /// <summary>
    /// 変更後のテキスト.
    /// </summary>
    public Text txt_After;

    /// <summary>
    /// アイテム変更を初期化・表示.
    /// </summary>
    /// <param name="pTextBefore">P text before.</param>
    /// <param name="pTextAfter">P text after.</param>
    /// <param name="pOnSubmit">P on submit.</param>
    /// <param name="pOnCancel">P on cancel.</param>
    /// <param name="pTitle">P title.</param>
    /// <param name="pMessage">P message.</param>
    public void InitDataAndView(string pTextBefore, string pTextAfter, Action<GameObject> pOnSubmit, Action<GameObject> pOnCancel, string pTitle = null, string pMessage = null)
    {
        // When title or message is null or empty, the text set in the prefab stays.
        if (!String.IsNullOrEmpty(pTitle))
        {
            this.title.text = pTitle;
        }

        if (!String.IsNullOrEmpty(pMessage))
        {
            this.text_message.text = pMessage;
        }

        this.txt_Before.text    = pTextBefore;
        this.txt_After.text    = pTextAfter;
    }
}
