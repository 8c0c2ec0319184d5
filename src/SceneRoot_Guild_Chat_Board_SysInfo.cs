/*
 * Draws a system notice on the guild chat board. After the base class fills the shared fields, the
 * timestamp is moved to the bottom of the item and the message is centred.
 */
using UnityEngine.UI;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class SceneRoot_Guild_Chat_Board_SysInfo : SceneRoot_Guild_Chat_Board_Base
{
    //=============================================================================
    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);

        // Anchored y is −(height − text height). For example, a height of 120 and a text height of
        // 20 give −100.
        txt_createAt.rectTransform.anchoredPosition = new Vector2(0, -listItemViewData.height + txt_createAt.rectTransform.sizeDelta.y);
        txt_mainMessage.alignment = TextAnchor.UpperCenter;
    }
    //=============================================================================
    public override void UpdateViewHeight()
    {
        // Only resets the scale to 1 when view data is present. The height itself is not
        // recomputed here.
        if (listItemViewData != null)
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
