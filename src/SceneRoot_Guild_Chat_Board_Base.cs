/*
 * Base view for one guild chat board entry. It binds a ListItemChatBoardViewData, fills in the
 * message and time texts, scales its own height, and refreshes the time labels about once per
 * second. Unity's Awake, Start and Update forward to virtual OnAwake, OnStart and OnUpdate so
 * subclasses can extend them. UpdateView applies data, then UI, then height, because the last two
 * read the stored data. Depending on the post and member data, the profile buttons open the own
 * guild profile, a guild member dialog, or a generic player profile. A post found expired asks the
 * owning chat view's scroll list to hide it.
 */
using CommonLib.Data;
using Scramble.Game.Common;
using Scramble.Game.Master;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;

public class SceneRoot_Guild_Chat_Board_Base : MonoBehaviour
{
    /// <summary>
    /// The height the item is laid out at. UpdateViewHeight scales Y by the data height divided by
    /// this value, so a height of 90 gives a scale of 1.5.
    /// </summary>
    public float designHeight = 60.0f;

    public Text txt_mainMessage;
    public Text txt_createAt;
    public Text txt_expireAt;
    public Text txt_userName;
    public Text txt_userJob;
    public Button btn_ShowUserProfile;
    public Button btn_UserIcon;

    //################################
    public int prefabIndex { get; set; }

    public SceneRoot_Guild_Chat_ListItem listItemRef { get; set; }
    public ListItemChatBoardViewData listItemViewData { get; set; }

    protected bool isGrayMode = false;
    protected float updateLastTime = 0;

    //描画するにあたってグレースケールモードに完全にはマッチングしないため
    public void SetGrayMode(bool isGray)
    {
        // Includes inactive children. Only active ones are toggled off and on to force a redraw;
        // inactive ones just keep the flag until they are shown.
        var imageComps = gameObject.GetComponentsInChildren<ScrambleImage>(true);
        if ( imageComps == null ) return;

        for (int i = 0; i < imageComps.Length; ++i ) {
            imageComps[i].grayscaleMode = isGray;

            //描画するにあたってグレースケールモードに完全にはマッチングしないため負荷が大きくてもマスクのオンオフを利用して再度描画させる
            if (imageComps[i].gameObject.activeSelf)
            {
                imageComps[i].gameObject.SetActive(false);
                imageComps[i].gameObject.SetActive(true);
            }
        }

        return;
    }

    /// <summary>
    /// Adds inspector context-menu entries for previewing both modes in the editor.
    /// </summary>
    [ContextMenu("Change to GrayMode")]
    public virtual void ChangeToGrayMode()
    {
        SetGrayMode(true);
    }
    [ContextMenu("Change to Color Mode")]
    public virtual void ChangeToColorMode()
    {
        SetGrayMode(false);
    }
    void Awake()
    {
        OnAwake();
    }
    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    public virtual void OnAwake()
    {
        // A post_type of 11 opens the own guild profile, and any other post opens the poster's
        // profile. The data is read at click time, not when the listener is added.
        if (btn_ShowUserProfile != null)
        {
            btn_ShowUserProfile.onClick.AddListener(() =>
            {
                if (listItemViewData.boardDataRef != null && listItemViewData.boardDataRef.post_type == 11)
                {
                    ShowMyGuildProfile();
                }
                else
                {
                    ShowUserProfile();
                }
            });
        }
        if (btn_UserIcon != null)
        {
            // The icon always opens the user profile, whatever the post type.
            btn_UserIcon.onClick.AddListener(() =>
            {
                ShowUserProfile();
            });
        }
    }
    public virtual void OnStart()
    {
    }

    /// <summary>
    /// Time labels refresh only when more than one second has passed since the last refresh.
    /// Because updateLastTime starts at 0, the first refresh happens after one second of play.
    /// </summary>
    public virtual void OnUpdate()
    {
        //	1秒スパンでこのエリアの情報をアップデート
        if (Time.time - updateLastTime > 1.0f)
        {
            updateLastTime = Time.time;
            OnUpdateTimeInfo();
        }
    }

    public virtual void UpdateView(ListItemChatBoardViewData pListItemViewData)
    {
        // The data must be stored first, since UpdateViewUI and UpdateViewHeight read
        // listItemViewData.
        UpdateViewData(pListItemViewData);

        UpdateViewUI();

        UpdateViewHeight();
    }

    protected virtual void UpdateViewData(ListItemChatBoardViewData pListItemViewData)
    {
        listItemViewData = pListItemViewData;
    }

    protected virtual void UpdateViewUI()
    {
        if (listItemViewData != null)
        {
            var boardDataRef = listItemViewData.boardDataRef;
            if (boardDataRef != null)
            {
                if (txt_mainMessage)
                {
                    txt_mainMessage.text = TextUtil.ChangeBreakSpaceToNoneBreakSpace(boardDataRef.post_content);
                }

                if (txt_createAt)
                {
                    txt_createAt.text = ServerSyncTimeUtil.GetBeforeNowTimeString(boardDataRef.created_at);
                }

                if (txt_expireAt)
                {
                    bool isOver_expireAt;
                    // The expiry flag is ignored here; only OnUpdateTimeInfo acts on it.
                    txt_expireAt.text = ServerSyncTimeUtil.GetUtilExpireTimeString(boardDataRef.expire_at, out isOver_expireAt);
                }
            }
        }

        return;
    }

    public virtual void OnUpdateTimeInfo()
    {
        if (listItemViewData != null)
        {
            var boardDataRef = listItemViewData.boardDataRef;
            if (boardDataRef != null)
            {
                if (txt_createAt)
                {
                    txt_createAt.text = ServerSyncTimeUtil.GetBeforeNowTimeString(boardDataRef.created_at);
                }

                if (txt_expireAt)
                {
                    bool isOver_expireAt;
                    txt_expireAt.text = ServerSyncTimeUtil.GetUtilExpireTimeString(boardDataRef.expire_at, out isOver_expireAt);
                    // Once the post has expired, asks the chat list to hide this entry using the
                    // list's own hide animation time. Nothing happens if the item is not attached
                    // to a chat view.
                    if(isOver_expireAt)
                    {
                        if(listItemRef != null && listItemRef.chatViewRef != null)
                        {
                            listItemRef.chatViewRef.infinityScrollView_chat.OnHidden(listItemViewData, listItemRef.chatViewRef.infinityScrollView_chat.heiddenAnimTime);
                        }
                    }
                }
            }
        }
        return;
    }

    public virtual void UpdateViewHeight()
    {
        if (listItemViewData != null)
        {
            // Only Y is scaled, so width is kept as authored.
            transform.localScale = new Vector3(1, 1 * listItemViewData.height / designHeight, 1);
            
        }
    }

    protected void ShowMyGuildProfile()
    {
        if (listItemRef != null && listItemRef.chatViewRef != null)
        {
            listItemRef.chatViewRef.OnClickGuildProfile();
        }
    }

    #region Dialog_User_Guild
    protected void ShowUserProfile()
    {
        // With no board data nothing opens. A known guild member gets the member dialog, and
        // anyone else gets the player profile for the post's user_id.
        if (listItemViewData.boardDataRef != null)
        {
            if (listItemViewData.memberDataRef != null)
            {
                StartCoroutine(ShowGuildMember_ProfileDialog());
            }
            else
            {
                int userId = listItemViewData.boardDataRef.user_id;

                RootUIManager.Instance.ShowUserPlayerProfile(userId);
            }
        }
    }


    protected IEnumerator ShowGuildMember_ProfileDialog()
    {
        yield return StartCoroutine(ShowGuildMember_ProfileDialog(listItemViewData.memberDataRef));
    }

    protected IEnumerator ShowGuildMember_ProfileDialog(GuildMember guildMemberRef)
    {
        // Stays null when the item is not attached to a chat view, and the dialog receives it as
        // null.
        SceneRoot_Guild sceneRoot_GuildRef = null;
        if (listItemRef != null && listItemRef.chatViewRef != null)
        {
            sceneRoot_GuildRef = listItemRef.chatViewRef.sceneRoot_GuildRef;
        }

        int memberUserID = guildMemberRef.user.id;

        // The own profile is built from locally pooled data with no request: the active deck's
        // cards, the deck record found by deck_no, and the lord info.
        if (GuildBase.GetMyUserData().id == memberUserID)
        {
            var userData = GuildBase.GetMyUserData();
            var userMyDeckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
            var userCardDataArr = userMyDeckList.GetDeck(userData.active_deck_no).GetCardList();
            AbstractUserDeckData userDeckData = userMyDeckList.Search("deck_no", userData.active_deck_no) as UserMyDeckData;
            var lord_info = GuildBase.GetMyActiveDeckLordData();

            ScrambleDialogUtil.ShowDialog_GuildMemberInformation(GuildBase.GetMyGuildInfo()
                                                                , GuildBase.GetSelfGuildMembers()
                                                                , guildMemberRef
                                                                , userData
                                                                , userCardDataArr
                                                                , userDeckData
                                                                , lord_info
                                                                , sceneRoot_GuildRef, null);
        }
        else
        {
            // For another user, shows the loading indicator, fetches the user, hides the
            // indicator, and reads the first entry of the member-view pool. If that entry is
            // missing, no dialog opens.
            Menu_NowLoading.Instance.Setup_Connecting();

            yield return Apis.Api_Users_GetUser(memberUserID);

            Menu_NowLoading.Instance.Deactive(true);

            var viewData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMemberViewUserData).GetAtIdx(0) as GuildMemberViewData;
            if (viewData != null)
            {
                ScrambleDialogUtil.ShowDialog_GuildMemberInformation(GuildBase.GetMyGuildInfo()
                                                                    , GuildBase.GetSelfGuildMembers()
                                                                    , guildMemberRef
                                                                    , viewData.user
                                                                    , viewData.user_cards
                                                                    , viewData.deck
                                                                    , viewData.user_lord
                                                                    , sceneRoot_GuildRef, null);
            }
        }
    }

    protected void ShowGuildMemberProfile(int userId)
    {
        // Guild members get the member dialog, and other users fall back to the player profile.
        GuildMember guildMemberRef = GuildBase.GetGuildMemberByUserID(userId);
        if (guildMemberRef != null)
        {
            StartCoroutine(ShowGuildMember_ProfileDialog(guildMemberRef));
        }
        else
        {
            RootUIManager.Instance.ShowUserPlayerProfile(userId);
        }
        return;
    }
    #endregion
}
