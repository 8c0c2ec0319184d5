/*
 * Fills a common confirmation dialog for using an item. A non-empty title or message replaces the
 * dialog's existing text. Two labels show the count before use and the count left after
 * subtracting the use count.
 */
using UnityEngine;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.Common.OutGame.PossessionCardListView;
using UnityEngine.UI;
using Scramble.Game.Common.Card;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common.UI;
using Scramble.Game.Event;
using Scramble.Game.Sound;


public class Dialog_UseItem : CommonLib.UI.UGUILibrary.DialogCommon
{
    public Text txt_Number_BeforeUse;
    public Text txt_Number_AfterUse;


    /// <summary>
    /// UI初期化
    /// </summary>
    public void InitDataAndView(int pNumberNow, int pUseCount
        , System.Action<GameObject> pOnSubmit
        , System.Action<GameObject> pOnCancel
        , string pTitle = null
        , string pMessage = null
        )
    {
        if (!string.IsNullOrEmpty(pTitle))
        {
            title.text = pTitle;
        }

        if (!string.IsNullOrEmpty(pMessage))
        {
            text_message.text = pMessage;
        }

        txt_Number_BeforeUse.text = string.Empty + pNumberNow;
        // Plain subtraction with no bound: for example, 10 owned with 3 used shows 10 and 7.
        txt_Number_AfterUse.text = string.Empty + (pNumberNow - pUseCount);
    }

}
