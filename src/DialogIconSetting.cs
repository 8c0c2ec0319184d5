/// <summary>
/// Runs the icon picker dialog. Open stores the caller's callback, hides the popup and starts a
/// coroutine. The coroutine shows the connecting indicator, waits for the user's icons to load,
/// then shows the IconSettingPopup and fills it with the current icon_id. A reported choice goes
/// into m_SelectID. ChangeIconRequest calls the update API only when that ID differs from the
/// current icon, then closes the dialog. OnClose hands m_SelectID to the caller's callback before
/// the base close; a close before any choice passes the field's initial zero.
/// </summary>
public class DialogIconSetting : CommonLib.UI.UGUILibrary.DialogBase
{
    private System.Action<int> m_CloseCallBack;
    private int m_SelectID;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_PopupRootObj;

    public void Open(System.Action<int> callBack)
    {
        this.m_CloseCallBack = callBack;
        this.m_PopupRootObj.SetActive(false);
        this.StartCoroutine(this.OpenFlow());
    }

    private System.Collections.IEnumerator OpenFlow()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetUserIcons();
        this.m_PopupRootObj.SetActive(true);
        this.GetComponent<IconSettingPopup>().Setup(
            Scramble.Game.Master.UserData.GetData().icon_id,
            new System.Action<int>(
                (i) =>
                {
                    this.m_SelectID = i;
                    //	自身のアイコン変更APIを叩く
                    this.StartCoroutine(this.ChangeIconRequest(i));
                }
                ));

        Menu_NowLoading.Instance.Deactive_Connecting(true);
    }

    public System.Collections.IEnumerator ChangeIconRequest(int changeId)
    {
        if (Scramble.Game.Master.UserData.GetData().icon_id != changeId)
        {
            yield return Apis.Api_UpdateIcon(this.m_SelectID);
        }
        this.OnClose(this.GetComponent<IconSettingPopup>().CloseButton.gameObject);
        yield return null;
    }

    /// <summary>
    /// ダイアログ終了ボタンクリック関数
    /// </summary>
    /// <param name="button">クリックしたボタンのGameObject</param>
    public override void OnClose( UnityEngine.GameObject button) {

        if (this.m_CloseCallBack != null) {
            this.m_CloseCallBack(this.m_SelectID);
        }

        base.OnClose(button);
    }
}
