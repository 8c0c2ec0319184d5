/*
 * Title counterpart of the icon dialog. Open stores the callback and starts a coroutine that shows
 * the connecting indicator, loads the user's titles, then shows the TitleSettingPopup primed with
 * the current title_id. A reported choice is stored in m_SelectID. ChangeTitleRequest sends the
 * update only when that ID differs from the current title, then closes the dialog, and OnClose
 * gives m_SelectID to the caller's callback.
 */
using System;
using UnityEngine;

public class DialogTitleSetting : CommonLib.UI.UGUILibrary.DialogBase
{
    private System.Action<int> m_CloseCallBack;
    private int m_SelectID;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_PopupRootObj;

    public void Open(System.Action<int> callBack)
    {
        this.m_CloseCallBack = callBack;
        this.StartCoroutine(this.OpenFlow());
        // The coroutine runs synchronously up to its first yield, so the indicator is already up
        // when the root is hidden here; the root is shown again once the titles have loaded.
        this.m_PopupRootObj.SetActive(false);
    }

    private System.Collections.IEnumerator OpenFlow()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetUserTitles();
        this.m_PopupRootObj.SetActive(true);
        this.GetComponent<TitleSettingPopup>().Setup(
            Scramble.Game.Master.UserData.GetData().title_id,
            new System.Action<int>(
                (i) =>
                {
                    this.m_SelectID = i;
                    //	自身のタイトル変更APIを叩く
                    this.StartCoroutine(this.ChangeTitleRequest(i));
                })
            );

        Menu_NowLoading.Instance.Deactive_Connecting(true);
    }

    public System.Collections.IEnumerator ChangeTitleRequest(int changeId)
    {
        if (Scramble.Game.Master.UserData.GetData().title_id != changeId)
        {
            // m_SelectID was set to the same value just before this coroutine started, so it
            // equals changeId here.
            yield return Apis.Api_UpdateTitle(m_SelectID);
        }
        this.OnClose(this.GetComponent<TitleSettingPopup>().CloseButton.gameObject);
        yield return null;
    }

    /// <summary>
    /// ダイアログ終了ボタンクリック関数
    /// </summary>
    /// <param name="button">クリックしたボタンのGameObject</param>
    public override void OnClose(UnityEngine.GameObject button)
    {
        if (this.m_CloseCallBack != null) {
            this.m_CloseCallBack( this.m_SelectID);
        }

        base.OnClose(button);
    }
}
