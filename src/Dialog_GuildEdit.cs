using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Api;
using Scramble.Game.Master;

/// <summary>
/// ギルド編集のダイアログ.
/// </summary>
public class Dialog_GuildEdit : DialogBase {
    /// <summary>
    /// Dialog_ギルド情報のダイアログ(直前の表示がゲーム内のギルド情報画面の場合)
    /// </summary>
    public Dialog_GuildInformationBase openFromDialog;
    /// <summary>
    ///  タイトル.
    /// </summary>
    public Text title;
    /// <summary>
    /// 閉じるボタン.
    /// </summary>
    public Button   btnClose;
    /// <summary>
    /// ギルド生成権のビュー.
    /// </summary>
    public UIComponent_Guild_Create   uicom_guildCreate;

    /// <summary>
    /// ギルドシーンのルート.
    /// </summary>
    /// <value>The scene root_ guild reference.</value>
    public SceneRoot_Guild sceneRoot_GuildRef { get; set; }

    /// <summary>
    /// タイトルを設定.
    /// </summary>
    /// <param name="title">Title.</param>
    public void SetTitle(string title)
    {
        if (title == null)
            return;

        this.title.text = title;
    }

    /// <summary>
    /// ギルド編集シーンのイベント呼び出し.
    /// </summary>
    Action<GameObject> onClickCloseButton;
    /// <summary>
    /// ギルドのビュー終了ボタンにイベント登録.
    /// </summary>
    /// <param name="pBtnText1">P button text.</param>
    /// <param name="pMessage">P message.</param>
    /// <param name="pOnClickCloseButton">P on click close button.</param>
    public void SetCloseBtnAction(string pBtnText1, string pMessage, Action<GameObject> pOnClickCloseButton)
    {
        this.onClickCloseButton     = pOnClickCloseButton;

        this.btnClose.gameObject.SetActive(true);
        // Each call adds another listener, so calling this more than once makes one click close
        // the dialog again for every listener.
        this.btnClose.onClick.AddListener(()=>
            {
                this.OnCloseAction(false);
            });
    }
    
    /// <summary>
    /// ギルド編集のビュー表示
    /// </summary>
    public void InitDataAndView() {
        // Both text arguments are not read; a null callback means closing just runs OnClose.
        this.SetCloseBtnAction(string.Empty,string.Empty, null);

        this.uicom_guildCreate.Init(UIComponent_Guild_Create.ViewMode.Guild_Edit, this.OnSummbitRequestCreate);
    }

    /// <summary>
    /// ギルド編集のダイアログを閉じるアクション
    /// </summary>
    public void OnCloseAction(bool isCloseOpenFromDialog = false)
    {
        if (this.onClickCloseButton != null)
        {
            this.onClickCloseButton(this.btnClose.gameObject);
        }

        this.OnClose(this.btnClose.gameObject);
    }

    /// <summary>
    /// リクエスト送信開始
    /// </summary>
    /// <param name="pPostData">P post data.</param>
    void OnSummbitRequestCreate(GuildsCreateRequestJob.ReqParam pPostData)
    {
        // The request is sent only after the player confirms; cancelling does nothing.
        ScrambleDialogUtil.ShowCommonDialog_Confirm("ギルド", "ギルド情報を変更しますか？", "ОＫ", (GameObject obj)=>
            {
                this.StartCoroutine(this.HttpReqeustProcess_GuildEdit(pPostData));
            }, "キャンセル", (GameObject obj)=>
            {
            }, 400f);
    }

    /// <summary>
    /// ギルド名とギルドエンブレムのリクエスト送信.
    /// </summary>
    /// <returns>The reqeustprocess_ guild edit.</returns>
    /// <param name="pPostData">P post data.ギルド名とギルドエンブレム</param>
    System.Collections.IEnumerator HttpReqeustProcess_GuildEdit(GuildsCreateRequestJob.ReqParam pPostData)
    {
        // Waits one frame so the confirm dialog can close before the loading screen appears.
        yield return null;
        
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_Guild_Edit(pPostData);
        Menu_NowLoading.Instance.Deactive(true);

        // Without a guild scene root, the dialog is not closed after the edit succeeds.
        if (this.sceneRoot_GuildRef != null)
        {
            this.sceneRoot_GuildRef.view_chat.UpdateUI_GuildInfo();
            // The chat history is reloaded before the dialog closes, so the guild change appears
            // in the chat view.
            yield return StartCoroutine(this.sceneRoot_GuildRef.view_chat.GetRecentChatDataToChatListView(false));

            if (this.openFromDialog != null)
            {
                // The guild information dialog this one was opened from is filled again with the
                // updated guild and member data.
                this.openFromDialog.InitBaseData(
                        GuildBase.GetMyGuildInfo(),
                        GuildBase.GetSelfGuildMembers()
                    );
            }

            this.OnCloseAction();
        }
    }
}
