/*
 * Dialog listing event point rewards. Setup initialises the dialog and hands the trophy master
 * list to the infinite scroll view, while Awake wires the close button and puts the list at its
 * top.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Event;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_EventReward : DialogBase
{
    [SerializeField]
    private Text m_detailText;

    [SerializeField]
    private string m_detailStr;

    [SerializeField]
    private EventRewardScrollView m_scrollView;

    [SerializeField]
    private ScrollRect m_scrollRect;

    [SerializeField]
    private Button m_closeButton;

    public void Setup(TrophyMasterData[] missionDatas)
    {
        this.Init();
        this.m_scrollView.Setup(missionDatas);
    }

    void Awake()
    {
        this.m_closeButton.onClick.AddListener(() => this.OnClose(null));
        // A value of 1 is the top of a vertical ScrollRect.
        this.m_scrollRect.verticalNormalizedPosition = 1f;
    }
}
