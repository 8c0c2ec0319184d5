/*
 * Ranking menu that loads an event's ranking data into two scroll views, index 0 for individuals
 * and index 1 for guilds. Open stores the event ID and close callback, sets up the tab view, and
 * starts a loading coroutine chosen by m_showType. The individual path fetches both lists and, on
 * its first completion only, hooks the close callback and button and calls Init. The guild path
 * fetches just the guild list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Scramble.Game.Master;
using Scramble.Lib.Api;
using CommonLib.UI.UGUILibrary;

public class Menu_Ranking : DialogBase
{
	[SerializeField]
	private RankingTabView m_tabView;
	[SerializeField]
	private RankingScrollView[] m_rankingScrollList;
	[SerializeField]
	private Button m_closeButton;
	[SerializeField]
	private Button[] m_tabButtonList;
	[SerializeField]
	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonSwitch;
	[SerializeField]
	private Text m_buttonOffText;
	[SerializeField]
	private Image[] m_tabImageList;
	[SerializeField]
	private Text[] m_tabTextList;
	[SerializeField]
	private Sprite[] m_tabSpriteList;

	private bool m_isInit;
	private System.Action m_callback;
	
	private int m_eventId;
	public enum ShowType
	{
		Individual,
		Guild
	}
	/// <summary>
	/// Nothing in this class assigns it, so it keeps its default value, Individual, and Open takes
	/// the individual path.
	/// </summary>
	private ShowType m_showType;

	// Use this for initialization
	private IEnumerator Start()
	{
		yield break;
	}

	public void Open(System.Action callback = null, int eventId = 0)
	{
        m_eventId    = eventId;
		m_callback = callback;
        this.IsStartEnable = false;

        // MoveScroll, passed here as the tab callback, has an empty body, so changing tabs moves
        // nothing in this class.
        m_tabView.InitializeList(MoveScroll);

		CreateScroll((int)m_showType);
    }

    private IEnumerator LoadIndividualData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetRankingIndividualTop(m_eventId);
        // Both lists are requested before the indicator is hidden. Each scroll view is filled only
        // when its list comes back non-empty, and an empty list leaves that view as it was.
        yield return Apis.Api_GetRankingGuildTop(m_eventId);
        RankingIndividualData[] topDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RankingIndividualTopData).GetDataAll<RankingIndividualData>();
        if (topDataList != null && topDataList.Length > 0)
        {
            m_rankingScrollList[0].InitializeList(topDataList);
        }
        RankingGuildData[] dataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RankingGuildTopData).GetDataAll<RankingGuildData>();
        if (dataList != null && dataList.Length > 0)
        {
            m_rankingScrollList[1].InitializeList(dataList);
        }
        Menu_NowLoading.Instance.Deactive_Connecting(true);
        // m_isInit makes the close wiring and Init run once per instance, so opening the menu
        // again adds no further close listeners.
        if (!m_isInit)
        {
            m_isInit = true;
            if (m_callback != null)
            {
                this.OnCloseCompleteCallback = m_callback;
            }
            m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));
            this.Init();
        }
    }

    private IEnumerator LoadGuildData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetRankingGuildTop(m_eventId);
        RankingGuildData[] topDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RankingGuildTopData).GetDataAll<RankingGuildData>();
        if (topDataList != null && topDataList.Length > 0)
        {
            m_rankingScrollList[1].InitializeList(topDataList);
        }
        Menu_NowLoading.Instance.Deactive_Connecting(true);
    }

    private void CreateScroll(int type)
    {
        m_tabView.ChangeTabPanel(0);

        if (type == (int)ShowType.Individual) {
            // 個人戦
            StartCoroutine(LoadIndividualData());
        } else {
            // ギルド戦
            StartCoroutine(LoadGuildData());
        }
    }

    public void OnClickChangeButton(int type) {
    }

    private void MoveScroll(int number)
    {
    }
}
