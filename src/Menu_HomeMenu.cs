/*
 * Runs the home menu panel and the child menus opened from it. Setup wires every assigned button,
 * including the background, to start the OnClickButton coroutine. m_isProcess lets only one action
 * run at a time. Open plays the in/out animation, sets the home ticker, then runs any pending
 * shortcut. Close first closes open child menus and, when forceClose is false, stops there so the
 * home menu stays open.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Game.Home.StoryView;
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;
using Utage;

public class Menu_HomeMenu : Scramble.Game.Home.Menu_AbstractHomeChild
{
    /// <summary>
    /// Max is never a real button; ShortCutTarget uses it to mean no pending shortcut.
    /// </summary>
    public enum eButton
    {
        Back,
        UseItem,
        Option,
        OfficialSite,
        Other,
        Replay,
        Max
    }

    [SerializeField]
    private UnityEngine.UI.Button m_bgButton;

    [SerializeField]
    private MenuParts_ButtonSwitch m_backButtonSwitch;

    [SerializeField]
    private MenuParts_ButtonSwitch m_useItemMenuButtonSwitch;

    [SerializeField]
    private MenuParts_ButtonSwitch m_optionMenuButtonSwitch;

    [SerializeField]
    private MenuParts_ButtonSwitch m_officialSiteButtonSwitch;

    [SerializeField]
    private MenuParts_ButtonSwitch m_otherMenuButtonSwitch;

    [SerializeField]
    private MenuParts_ButtonSwitch m_replayMenuButtonSwitch;

    [SerializeField]
    private Menu_UseItem m_menuUseItem;

    [SerializeField]
    private Menu_Option m_menuOption;

    [SerializeField]
    private Menu_OfficialSite m_menuOfficialSite;

    [SerializeField]
    private Menu_Other m_menuOther;

    [SerializeField]
    private StoryViewController m_storyView;

    public eButton m_shortCutTarget = eButton.Max;
    /// <summary>
    /// MoveByShortcut reads this property after Open's animation, starts the stored action once,
    /// then resets it to Max.
    /// </summary>
    public eButton ShortCutTarget {
        get;
        set;
    }

    /// <summary>
    /// True from the start of OnClickButton until its awaited child menu is no longer active;
    /// clicks that arrive meanwhile are dropped, not queued.
    /// </summary>
    public bool m_isProcess {
        get;
        private set;
    }

    /// <summary>
    /// Only wires listeners; each call adds them again.
    /// </summary>
    public IEnumerator Setup()
    {
        SetupButton();

        yield break;
    }

    public override IEnumerator Open()
    {
        // The animation object is activated before base.Open runs, and the end-of-frame waits
        // surround it; the coroutine finishes only after the animation has stopped playing.
        this.m_inoutAnimation.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return base.Open();
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => !m_inoutAnimation.IsPlaying());

        Menu_Footer.Instance.SetTickerArea(TickerNameList.TickerArea.HOME);

        // The shortcut runs only after the open animation, so a child menu opens over a fully
        // shown home menu.
        MoveByShortcut();
    }

    public override IEnumerator Close(bool forceClose = true)
    {
        // With forceClose false, for example a back press while the Option menu is open, only the
        // children close and the home menu remains.
        if (m_menuUseItem.IsActive() || m_menuOption.IsActive() || m_menuOther.IsActive() || m_storyView.isActiveAndEnabled)
        {
            yield return CloseChildMenus();
            if (!forceClose)
                yield break;
        }

        yield return base.Close(forceClose);

        // Deactivating the animation object is what makes IsActive return false afterwards.
        this.m_inoutAnimation.gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        // Open activates this object and Close deactivates it, so it tracks whether the home menu
        // is shown.
        return this.m_inoutAnimation.gameObject.GetActive();
    }

    /// <summary>
    /// Child menus close one after another, each awaited; the story view is closed at once with
    /// ForceClose, not awaited.
    /// </summary>
    public IEnumerator CloseChildMenus()
    {
        if (m_menuUseItem.IsActive())
        {
            yield return m_menuUseItem.Close();
        }
        if (m_menuOption.IsActive())
        {
            yield return m_menuOption.Close();
        }
        if (m_menuOther.IsActive())
        {
            yield return m_menuOther.Close();
        }
        if (m_storyView.cachedGameObject.activeSelf)
        {
            m_storyView.ForceClose();
        }
    }

    /// <summary>
    /// Stores the shortcut on the Other menu; this class does not act on it.
    /// </summary>
    public void SetOtherMenuShortcut(Menu_Other.eButton eButton)
    {
        m_menuOther.ShortCutTarget = eButton;
    }

    /// <summary>
    /// Each null check lets a button be left unassigned in the scene. The background button and the
    /// back switch both map to Back.
    /// </summary>
    private void SetupButton()
    {
        if (m_bgButton != null)
        {
            m_bgButton.onClick.AddListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.Back));
            });
        }
        if (m_backButtonSwitch != null)
        {
            m_backButtonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.Back));
            });
        }
        if (m_useItemMenuButtonSwitch != null)
        {
            m_useItemMenuButtonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.UseItem));
            });
        }
        if (m_optionMenuButtonSwitch != null)
        {
            m_optionMenuButtonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.Option));
            });
        }
        if (m_officialSiteButtonSwitch != null)
        {
            m_officialSiteButtonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.OfficialSite));
            });
        }
        if (m_otherMenuButtonSwitch != null)
        {
            m_otherMenuButtonSwitch.SetOnListener(() =>
            {
                StartCoroutine(OnClickButton(eButton.Other));
            });
        }
        if (m_replayMenuButtonSwitch != null)
        {
            m_replayMenuButtonSwitch.SetOnListener(() =>
            {
                this.StartCoroutine(this.OnClickButton(eButton.Replay));
            });
        }
    }

    /// <summary>
    /// The guard at the top drops a click while another action is still in progress; the flag is
    /// cleared only at the end.
    /// </summary>
    private IEnumerator OnClickButton(eButton btn)
    {
        if (m_isProcess)
            yield break;
        m_isProcess = true;
        switch (btn)
        {
            case eButton.Back:
                // Back closes the whole home menu with the default forceClose of true.
                yield return Close();
                break;
            case eButton.UseItem:
                yield return m_menuUseItem.Setup();
                yield return m_menuUseItem.Open();
                // Waiting here keeps m_isProcess true while the child menu is open, so home
                // buttons do nothing until it closes.
                yield return new WaitUntil(() => !m_menuUseItem.IsActive());
                break;
            case eButton.Option:
                yield return m_menuOption.Setup();
                yield return m_menuOption.Open();
                yield return new WaitUntil(() => !m_menuOption.IsActive());
                break;
            case eButton.OfficialSite:
                yield return m_menuOfficialSite.Setup();
                yield return m_menuOfficialSite.Open();
                yield return new WaitUntil(() => !m_menuOfficialSite.IsActive());
                break;
            case eButton.Other:
                yield return m_menuOther.Setup();
                yield return m_menuOther.Open();
                yield return new WaitUntil(() => !m_menuOther.IsActive());
                break;
            default:
                break;
        }
        m_isProcess = false;
    }

    /// <summary>
    /// Called at the end of Open. Example: with ShortCutTarget set to Option, the Option menu opens
    /// right after the home menu appears.
    /// </summary>
    private void MoveByShortcut()
    {
        if (ShortCutTarget == eButton.Max)
            return;
        this.StartCoroutine(this.OnClickButton(ShortCutTarget));
        // Reset right after starting, so the shortcut fires on one Open only.
        ShortCutTarget = eButton.Max;
    }
}
