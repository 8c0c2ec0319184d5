/*
 * Fills the event mission dialog. It loads a banner sprite from the single-asset bundle path and
 * shows the time left, taken from the user's record of the event's first trophy. It also sets up a
 * trophy menu fixed to the Special category. Closing from that menu first runs the read-trophy API
 * for the menu's current and open categories, then closes the dialog.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

public class Dialog_EventMission : DialogBase
{
    [SerializeField]
    private ScrambleImage m_bannerImage;

    [SerializeField]
    private Text m_remainingTimeText;

    [SerializeField]
    private Scramble.Game.Home.Trophy.Menu_Trophy m_menuMission;
    
    public void Setup(string missionBannerImagePath)
    {
        this.Init();
        var path = "singleassets/" + missionBannerImagePath;
        var bannerImage = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
        this.m_bannerImage.SetSprite(bannerImage);

		int trophyId = EventPageData.GetData().event_trophy_ids[0];
		var trophyData = TrophyUserData.GetWithTrophyId(trophyId);
		
        this.m_remainingTimeText.text = "残り時間　" + RealTimeManager.LeftTimeString((ulong)trophyData.closed_at, false);

        this.m_menuMission.Setup(TrophyMasterData.eCategoryType.Special, () =>
        {
            this.StartCoroutine(this.OnCloseDialog());
        });
    }

    private IEnumerator OnCloseDialog()
    {
        // The dialog stays open until the read request returns, and only then does OnClose run.
        yield return Apis.Api_ReadTrophy(this.m_menuMission.GetNowCategory(), this.m_menuMission.GetOpenCategory());
        this.OnClose(null);
    }
}
