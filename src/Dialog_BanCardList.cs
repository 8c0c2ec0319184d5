/*
 * Shows a dialog listing the banned cards passed to Open. The card count is compared with an
 * inspector-set threshold to choose between a plain text block and a scroll view. In the text
 * path, each card id is turned into a name through the card master list in ServerDataPool. After
 * filling the content, Open wires the close button and calls the base Init.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;

// 使用禁止カードがあることを表示するダイアログ
// 禁止カードが多いと小さな画面には収まらないのでその時はスクロールバーを使える状態に
public class Dialog_BanCardList : DialogBase
{
    [SerializeField] Button m_closeButton;
    [SerializeField] int m_scrollThreshold;
    [SerializeField] Text m_banCardListText;
    [SerializeField] BanCardListScrollView m_scroll;

    void Start()
    {

    }

    /// <summary>
    /// 禁止カード一覧を表示して開く
    /// </summary>
    public void Open(UserCardData[] banCardList)
    {
        int banCardCount = banCardList.Length;
        // A count equal to the threshold already uses the scroll view; with a threshold of 10, ten
        // cards scroll and nine are written as text.
        if (banCardCount >= m_scrollThreshold)
        {
            // 使用禁止カードが多い(閾値以上の)場合
            m_banCardListText.gameObject.SetActive(false);
            m_scroll.gameObject.SetActive(true);
            m_scroll.InitializeList(banCardList);
        }
        else
        {
            // 使用禁止カードが少ない(閾値未満の)場合
            m_banCardListText.gameObject.SetActive(true);
            m_scroll.gameObject.SetActive(false);

            for (int i = 0; i < banCardCount; i++)
            {
                // This text is kept when the card master has no entry for the card id.
                string card_name = "カード名";
                CardMasterList cardMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
                CardMasterData cardMasterData = cardMasterList.Search(banCardList[i].card_id.ToString()) as CardMasterData;
                if (cardMasterData != null)
                {
                    card_name = cardMasterData.name;
                }

                // Only the last entry omits the newline, so three cards give three bullet lines
                // with no empty line after the third.
                if (i != banCardCount - 1)
                {
                    m_banCardListText.text += "・" + card_name + "\n";
                }
                else
                {
                    m_banCardListText.text += "・" + card_name;
                }
            }


        }
        m_closeButton.onClick.AddListener(() =>
        {
            OnClose(m_closeButton.gameObject);
        });
        Init();
    }
}
