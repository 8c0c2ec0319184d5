/*
 * Configures a reusable message dialog with one of three button layouts: yes/no, return or cancel.
 * Each public Setup_ method first calls SetupBase, which moves the dialog under the dialog
 * manager's UI root, hides every button and writes the title and body text. The Setup_ method then
 * enables only its own buttons and wires their clicks to the caller's callback, passing the dialog
 * itself. Every Setup_ method returns the dialog, so calls can be chained.
 */
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.UI;
using System;



public class AbstractDialog : DialogBase
{
    /// <summary>
    /// Only this class and its subclasses can assign it, and nothing in this class reads it.
    /// </summary>
    public Action OnClickAndroidBackKey
    {
        get;
        protected set;
    }

    /// <summary>
    /// 表示しているウィンドウを閉じます
    /// </summary>
    public virtual void CloseSelf()
    {
        OnClose();
    }


    [SerializeField]
    protected Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonYes;

    [SerializeField]
    protected Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonNo;

    /// <summary>
    /// Calls onClickCallback with 1 for the yes button and 0 for the no button, passing this dialog
    /// along with the value.
    /// </summary>
    public virtual AbstractDialog Setup_YesNo(string text, Action<int,AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
    {
        SetupBase(text, anchor, title);

        m_buttonYes.gameObject.SetActive(true);
        m_buttonYes.SetOnListener(
            () => {
            onClickCallback(1, this);
            });

        m_buttonNo.gameObject.SetActive(true);
        m_buttonNo.SetOnListener(
            () => {
            onClickCallback(0, this);
            });

        return this;
    }

    [SerializeField]
    protected Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonReturn;

    public virtual AbstractDialog Setup_Return(string text, Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter, string title = "")
    {
        SetupBase(text, anchor, title);

        m_buttonReturn.gameObject.SetActive(true);
        m_buttonReturn.SetOnListener(
            () => {
            onClickCallback(this);
            });

        return this;
    }

    [SerializeField]
    protected Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonCancel;

    /// <summary>
    /// Unlike the other two layouts, this one passes no title, so SetupBase sets the title text to
    /// its default empty string.
    /// </summary>
    public virtual AbstractDialog Setup_Cancel(string text, Action<AbstractDialog> onClickCallback, TextAnchor anchor = TextAnchor.MiddleCenter)
    {
        SetupBase(text, anchor);

        m_buttonCancel.gameObject.SetActive(true);
        m_buttonCancel.SetOnListener(
            () => {
            onClickCallback(this);
            });

        return this;
    }

    [SerializeField]
    protected Text m_titleText;

    [SerializeField]
    protected Text m_bodyText;

    /// <summary>
    /// Reparents the dialog and then centres its pivot and anchors and resets its scale, but only
    /// when it is not already under the dialog UI root. It hides all four buttons, so only the ones
    /// the calling Setup_ method enables again are shown.
    /// </summary>
    protected virtual AbstractDialog SetupBase(string text, TextAnchor anchor, string title = "")
    {
        //表示しているDialogの一番下に表示
        DialogManager.Instance.dialogUIRoot.fadePanel.transform.SetAsFirstSibling();

        var trans = this.GetComponent<RectTransform>();
        if (this.transform.parent != DialogManager.Instance.dialogUIRoot.transform)
        {
            this.transform.SetParent(DialogManager.Instance.dialogUIRoot.transform);
            trans.pivot = Vector2.one * 0.5f;
            trans.anchorMin = Vector2.one * 0.5f;
            trans.anchorMax = Vector2.one * 0.5f;
            trans.localScale = Vector3.one;
        }

        this.gameObject.SetActive(true);

        m_buttonYes.gameObject.SetActive(false);
        m_buttonNo.gameObject.SetActive(false);
        m_buttonReturn.gameObject.SetActive(false);
        m_buttonCancel.gameObject.SetActive(false);

        m_titleText.text = title;
        m_bodyText.text = text;
        m_bodyText.alignment = anchor;

        if (FadeManager.Instance.isActiveAndEnabled)
        {
            FadeManager.Instance.FadeIn();
        }


        return this;
    }

    /// <summary>
    /// Returns true when the button carries a ButtonSetSe component.
    /// </summary>
    protected bool IsSetButtonSe(Button btn)
    {
        var cmp = btn.GetComponent<ButtonSetSe>();
        return cmp != null;
    }
}
