/*
 * Shows an event's guild ranking: Open starts a coroutine that fetches the event's top guilds
 * behind the connecting indicator and fills the first scroll view only when the result is
 * non-empty. It then wires the close button and calls Init, so the dialog is initialised only
 * after the data arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class Dialog_EventRanking : DialogBase
{
    public enum RankingType
    {
        Top,
        My
    }

    [SerializeField]
    Button m_closeButton;

    [SerializeField]
    RankingScrollView[] m_scrollViewList;
    
    private void Start()
    {
        
    }

    public void Open(int eventId)
    {
        StartCoroutine(GetRankingData(eventId));
    }
    
    private IEnumerator GetRankingData(int eventId)
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetRankingGuildTop_Guild(eventId);
        Menu_NowLoading.Instance.Deactive_Connecting (true);
        RankingGuildData[] topDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RankingGuildEventTopData).GetDataAll<RankingGuildData>();
        if (topDataList != null && topDataList.Length > 0) {
            m_scrollViewList[0].InitializeList(topDataList);
        }
        m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

        this.Init();
    }
}
