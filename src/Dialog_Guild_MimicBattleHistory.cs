/*
 * Shows the result of a past battle. The payload is either a guild-room chat battle record or a
 * rate-battle board replay. Either one goes to the replay component, and the title is set to
 * match. The close button closes the dialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Master;

public class Dialog_Guild_MimicBattleHistory : CommonLib.UI.UGUILibrary.DialogBase
{
    public Button btn_close;
    public UIComponent_BattleReplay battleReplay;
    public Text txt_title;

    void Awake()
    {
        btn_close.onClick.AddListener(() => { OnClose(null); });
    }

    public void InitDataAndView(AbstractData pViewData)
    {
        // Any other payload type leaves both the replay component and the title as they were.
        if (pViewData is GuildMimicBattleChatInfo)
        {
            this.battleReplay.InitDataAndView(pViewData as GuildMimicBattleChatInfo);
            this.txt_title.text = "ギルドルームバトルリザルト";
        }
        else if (pViewData is GuildBoardReplayData)
        {
            this.battleReplay.InitDataAndView(pViewData as GuildBoardReplayData);
            this.txt_title.text = "レートバトルリザルト";
        }
    }
}
