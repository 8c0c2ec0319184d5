/*
 * Opens and closes the servant status screen behind a fade. Opening turns the raycast blocker on,
 * fades out, sets up the menu, then fades in and turns the blocker off. Closing fades out, hides
 * the object, runs the close callback and fades back in. Close does nothing during a tutorial.
 */
using System;
using UnityEngine;
using Norberex.UI;
using UnityEngine.EventSystems;

public class ShareParts_ServantDetailStatusInstance : MonoBehaviour {
    [SerializeField] private Menu_ServantStatus m_MenuServantStatus;

    private Action m_CloseCallBack;
    [SerializeField] private GameObject m_RaycastBlocker;
    [SerializeField] private float m_FadeTime = 0.3f;

    public Menu_ServantStatus Menu {
        get { return m_MenuServantStatus; }
    }

    /// <summary>
    /// Shows a card from master data alone: builds a user card at level 1 with ability levels 1 and
    /// opens it with power-up mode off.
    /// </summary>
    public void OpenCardDetail(Scramble.Game.Master.CardMasterData openCardMaster, Action closeCallBack = null, Action fadeEndCallback = null) {
        var userCard = new Scramble.Game.Master.UserCardData();
        userCard.card_id = openCardMaster.id;
        userCard.level = 1;
        userCard.Single_Ability_Level = 0;
        userCard.ability_level1 = 1;
        userCard.ability_level2 = 1;
        userCard.ability_level3 = 1;
        OpenCardDetail(userCard, closeCallBack, null, true, fadeEndCallback);
    }

    public void OpenCardDetail(Scramble.Game.Master.UserCardData openCard, Action closeCallBack = null, Action<Scramble.Game.Master.UserCardData> onChangeSkin = null, bool powerupOffMode = false, Action fadeEndCallback = null)
    {
        OpenInit(closeCallBack);
        // Blocks input until the fade-in in Open finishes.
        m_RaycastBlocker.SetActive(true);
        FadeManager.Instance.FadeOut(m_FadeTime, () =>
            {
                // The menu is set up only once the screen is fully faded out, so the change is
                // hidden.
                Open(openCard, closeCallBack, onChangeSkin, powerupOffMode);
                if (fadeEndCallback != null)
                {
                    fadeEndCallback();
                }
            });
    }

    private void OpenInit(Action closeCallBack)
    {
        gameObject.SetActive(true);
        m_CloseCallBack = closeCallBack;
        // Hides the menu until the fade-out completes and Open sets it up.
        m_MenuServantStatus.gameObject.SetActive(false);
    }

    private void Open(Scramble.Game.Master.UserCardData openCard, Action closeCallBack = null, Action<Scramble.Game.Master.UserCardData> onChangeSkin = null, bool powerupOffMode = false)
    {
        // The menu gets this object's Close as its close action, so closing from the menu follows
        // the same fade path.
        m_MenuServantStatus.Setup(openCard, Close, onChangeSkin, powerupOffMode);
        FadeManager.Instance.FadeIn(m_FadeTime, () => { m_RaycastBlocker.SetActive(false); });
    }

    public void Close() {
        if (TutorialManager.Instance.isTutorialing()) {
            return;
        }
        // The object is hidden while the screen is dark; CloseCardDetail then fades back in.
        FadeManager.Instance.FadeOut(m_FadeTime, () => { CloseCardDetail(); });
    }

    private void CloseCardDetail() {
        gameObject.SetActive(false);
        if (m_CloseCallBack != null) {
            m_CloseCallBack();
        }
        // The blocker is null-checked here since the fade-in finishes later, after the close
        // callback has already run.
        FadeManager.Instance.FadeIn(m_FadeTime, () => { if (m_RaycastBlocker != null) { m_RaycastBlocker.SetActive(false); } });
    }
}
