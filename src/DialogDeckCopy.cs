/*
 * Shows a dialog that copies one deck's lord and cards into another deck slot. Open binds each
 * slot button so that a press builds a new deck record for that slot. OnClickCopy checks that the
 * player owns the lord and every card, then rebuilds the full deck list with that slot replaced.
 * CoCopyDeck sends the list to the server. m_processing is set for the length of the request and
 * makes the copy, share and close handlers return early.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Servant;
using Scramble.Game.Servant.UI;

public class DialogDeckCopy : DialogBase
{
    [SerializeField]
    private Button m_shareButton;

    [SerializeField]
    private Button[] m_copyButtons;

    [SerializeField]
    private Button m_closeButton;

    private int m_currentDeckNo; // コピー先

    /// <summary>
    /// True only while CoCopyDeck waits on the update request.
    /// </summary>
    private bool m_processing;

    Action m_onDeckCopy;

    UserMyDeckData m_copyData;

    public void Open(UserMyDeckData deckData, int currentDeckNo, int deckIndex = -1, System.Action onDeckCopy = null)
    {
        m_currentDeckNo = currentDeckNo;
        m_onDeckCopy = onDeckCopy;

        // シェアは使わないのでとりあえず使用不可に
        m_shareButton.gameObject.SetActive(false);
        // Listeners from any earlier Open are removed before new ones are added, so reopening the
        // same dialog does not stack handlers.
        m_shareButton.onClick.RemoveAllListeners();
        m_shareButton.onClick.AddListener(()=>OnClickShare(deckData));

        for (int i = 0; i < m_copyButtons.Length; ++i)
        {
            var button = m_copyButtons[i];
            // deckIndex is the zero-based slot of the source deck, and its button is hidden so a
            // deck is not copied onto itself; a negative value shows every button.
            if (deckIndex >= 0)
            {
                button.gameObject.SetActive(i != deckIndex);
            }
            else
            {
                button.gameObject.SetActive(true);
            }
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // The slot is found from the button at click time, and deck_no is one-based, so
                // the third button (index 2) targets deck 3.
                int index = Array.IndexOf(m_copyButtons, button);
                m_copyData = new UserMyDeckData();
                m_copyData.deck_no = index + 1;
                m_copyData.lord_id = deckData.lord_id;
                m_copyData.cards = deckData.cards;
                OnClickCopy(m_copyData);
            });
        }
        m_closeButton.onClick.RemoveAllListeners();
        m_closeButton.onClick.AddListener(Close);
    }

    void OnClickShare(UserMyDeckData shareDeck)
    {
        if (m_processing) return;
    }

    void OnClickCopy(UserMyDeckData copyDeck)
    {
        if (m_processing) return;
        UserCardData[] cards = UserCardData.GetDataAll();
        bool result = true;
        // ロードがもっているかどうか
        LordSetData data = UserLordsData.GetData().GetUserLoadData(copyDeck.lord_id);
        // The lord check runs first, so a lord the player lacks stops the copy with its own alert
        // before any card is examined.
        if(data == null)
        {            
            AlertMessage.Instance.PlayAlert("解放していないロードがいるため、コピーできません");
            return;
        }

        foreach (var copyCard in copyDeck.cards)
        {
            if (copyCard == null)
            {
                result = false;
                break;
            }
            // Every card must match a user card by id; a null entry or an unmatched id ends the
            // scan and blocks the copy.
            var value = cards.Count(w => w.id == copyCard.user_card_id);
            if (value == 0)
            {
                result = false;
                break;
            }
        }

        // 持っていないカードがコピー対象にあったらmessage格納
        if (!result)
        {
            AlertMessage.Instance.PlayAlert("所持していないカードがあるため、コピーできません");
            return;
        }

        UserMyDeckList deckDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
        UserMyDeckData[] usingMyDeck = deckDatas.GetDataAll<UserMyDeckData>();
        // 0番からコピー元デッキで置き換わる
        UserMyDeckData[] list = null;
        // If the stored deck list is null, no request is sent and no message is shown.
        if (usingMyDeck != null)
        {
            list = new UserMyDeckData[usingMyDeck.Length];
            for (int i = 0; i < usingMyDeck.Length; ++i)
            {
                UserMyDeckData myDecks = usingMyDeck[i];
                // Only the entry whose deck_no equals the target slot is swapped, and every other
                // deck passes through as stored, so the request carries the whole list.
                if (myDecks.deck_no == copyDeck.deck_no)
                {
                    list[i] = copyDeck;
                }
                else
                {
                    list[i] = myDecks;
                }
            }
            StartCoroutine(CoCopyDeck(list));
        }
    }

    void Close()
    {
        if (m_processing) return;
        OnClose(m_closeButton.gameObject);
    }

    IEnumerator CoCopyDeck(UserMyDeckData[] copyDeck)
    {
        m_processing = true;

        // m_currentDeckNo goes to the update call along with the rebuilt list.
        yield return Apis.Api_UpdateDeck(copyDeck, m_currentDeckNo);

        m_processing = false;

        // The callback runs only after the request has finished, and before the completion alert.
        if (m_onDeckCopy != null) m_onDeckCopy();
        AlertMessage.Instance.PlayAlert("コピーが完了しました");
    }
}
