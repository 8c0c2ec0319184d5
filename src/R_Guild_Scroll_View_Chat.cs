/*
 * Builds and shows the guild chat board as an infinite scroll list whose rows have different
 * heights. Board posts and guild members come from ServerDataPool. AddViewdatas turns each post
 * into a ListItemChatBoardViewData that holds a row variant index and a measured height, and
 * Reload binds those entries to recycled row objects by index. Every scroll change writes the
 * content offset to the temporary save data through lastScrollPos, and the auto-scroll coroutines
 * later read it to restore the view. Hiding an entry animates its height down to zero;
 * RemoveViewDataToList then drops it from the list and from the pooled board data and rebuilds the
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Scramble.SaveData;

using Scramble.Lib.Api;
using Scramble.Game.Master;
public class SceneRoot_Guild_InfinityScrollView_Chat : CommonLib.UI.UGUILibrary.InfinityScrollView
{
    /// <summary>
    /// May be null; rows then get no chat view reference, and scroll offsets are recorded without
    /// the tab-view check.
    /// </summary>
    public SceneRoot_Guild sceneRoot_GuildRef;
    /// <summary>
    /// Off-screen measuring text: user message content is assigned here only to read its
    /// preferredHeight when sizing rows.
    /// </summary>
    public Text userMsgBoardText;
    /// <summary>
    /// Measuring text for system notices, used the same way as userMsgBoardText.
    /// </summary>
    public Text sysInfoBoardText;

    #region  List content
    /// <summary>
    /// Row models in display order; index i here is the index the base list passes to Reload and
    /// the one used in itemSizeDataList.
    /// </summary>
    public List<ListItemChatBoardViewData> viewDatas;  // view 资料集合

    #endregion

    /// <summary>
    /// Tolerance in scroll units for the top and bottom tests and for accepting a saved offset
    /// slightly outside the scroll range.
    /// </summary>
    float bufferHeight = 5f;


    #region Action
    /// <summary>
    /// Raised from OnScrollChange when the vertical scrollbar value is exactly 1, the top end.
    /// </summary>
    public System.Action OnReachTop { get; set; }
    public System.Action OnReachBottom { get; set; }

    /// <summary>
    /// Appends one row per post to viewDatas and leaves existing entries untouched. Each batch is
    /// sorted oldest first by created_at, so order holds within a batch, and a later batch always
    /// goes after the earlier ones. The current user comes from the first UserData entry in the
    /// pool and decides which side a text message is drawn on.
    /// </summary>
    public void AddViewdatas(GuildBoard[] boardDatas, MultiDataList pMemberDatas)
    {
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        // Sorting a copy leaves the caller's array order unchanged.
        List<GuildBoard> sortBoardData = new List<GuildBoard>(boardDatas);

        sortBoardData.Sort(delegate (GuildBoard a, GuildBoard b) { return a.created_at.CompareTo(b.created_at); });

        if (viewDatas == null)
        {
            viewDatas = new List<ListItemChatBoardViewData>();
        }
        for (int i = 0; i < sortBoardData.Count; i++)
        {
            GuildBoard boardData = sortBoardData[i];

            GuildMember memberData = null;

            // When the Search result is non-null it overrides the first match from the linear scan
            // below; if neither finds the poster, memberData stays null.
            AbstractData memberSrhData = pMemberDatas.Search("user_id", boardData.user_id);

            foreach (GuildMember guldMemberData_i in pMemberDatas.GetDataAll<GuildMember>())
            {
                if (guldMemberData_i.IsMatch("user_id", boardData.user_id))
                {
                    memberData = guldMemberData_i;
                    break;
                }
            }
            if (memberSrhData != null)
            {
                memberData = memberSrhData as GuildMember;
            }

            // The seven system post types and any unlisted type keep index 0 and render as a
            // system notice.
            int prefabIndex = 0;  // default index 

            const int NORMAL_TEXT_MESSAGE_INT = 0;
            const int USER_TEXT_MESSAGE_INT = 1;
            const int RIVAL_TEXT_MESSAGE_INT = 2;
            const int REQUEST_JOIN_INT = 3; // 申请加入；
            const int REQUEST_STONE_INT = 4;  // 物资请求
            const int REQUEST_MOCK_BATTLE = 5; // 请戦（模擬戦）
            const int REQUEST_MOCK_BATTLE_WATCH = 6; // // 请戦开始；
            const int REQUEST_MOCK_BATTLE_RESULT = 7;  // 请戦结束；
            const int REQUEST_REPLAY_SHARE = 8;  // リプレイ共有

            switch ((GuildBoard.PostType)boardData.post_type)
            {
                case GuildBoard.PostType.none: // もらってください！
                    break;
                case GuildBoard.PostType.become: // ギルドに加入しました。
                    break;
                case GuildBoard.PostType.leave: // ギルドを脫退しました。
                    break;
                case GuildBoard.PostType.kick: // （ギルドマスター）が（メンバー）をギルドから除名しました。
                    break;
                case GuildBoard.PostType.profile_edit: // ギルドプロフィールが編集されました。
                    break;
                case GuildBoard.PostType.member_promotion: // （メンバー）がサブマスターに任命されました。
                    break;
                case GuildBoard.PostType.member_relegation:  // （メンバー）がメンバーに任命され直しました。
                    break;
                case GuildBoard.PostType.text:  // 自己訊息顯示在右，其他人訊息顯示在左；
                    // Text posts by the signed-in user use variant 1; posts by everyone else use
                    // variant 2.
                    if (boardData.user_id == userData.id)
                    {
                        prefabIndex = USER_TEXT_MESSAGE_INT;
                    }
                    else
                    {
                        prefabIndex = RIVAL_TEXT_MESSAGE_INT;
                    }
                    break;
                case GuildBoard.PostType.become_apply:   // ギルドへの加入を申請しました。
                    prefabIndex = REQUEST_JOIN_INT;
                    break;
                case GuildBoard.PostType.stone_request: // 物資を請求しました。
                    prefabIndex = REQUEST_STONE_INT;
                    break;
                case GuildBoard.PostType.mock_battle:
                    prefabIndex = REQUEST_MOCK_BATTLE;
                    break;
                case GuildBoard.PostType.mock_battle_watch:
                    prefabIndex = REQUEST_MOCK_BATTLE_WATCH;
                    break;
                case GuildBoard.PostType.mock_battle_result:
                    prefabIndex = REQUEST_MOCK_BATTLE_RESULT;
                    break;
                case GuildBoard.PostType.replay:
                    prefabIndex = REQUEST_REPLAY_SHARE;
                    break;
                default:
                    break;
            }

            // Base heights come from the list prefab's SceneRoot_Guild_Chat_ListItem, so its
            // prefabsRef needs an entry for every index from 0 to 8.
            SceneRoot_Guild_Chat_ListItem compRef = this.prefab.GetComponent<SceneRoot_Guild_Chat_ListItem>();

            float designHeight = compRef.prefabsRef[prefabIndex].designHeight;
            if (prefabIndex == NORMAL_TEXT_MESSAGE_INT)
            {
                sysInfoBoardText.text = boardData.post_content;
                // System rows are sized to their wrapped text: 34 plus the preferred height plus
                // 5, rounded up. A preferredHeight of 40.3 gives ceil(79.3) = 80.
                designHeight = Mathf.CeilToInt(34f + sysInfoBoardText.preferredHeight + 5f);
            }
            else if (boardData.post_type == (int)GuildBoard.PostType.text)  // ユーザー用コメント
            {
                userMsgBoardText.text = boardData.post_content;
                // User text rows use 125 plus the text height plus 5, so a preferredHeight of 20
                // gives 150. All other variants keep their designHeight.
                designHeight = Mathf.CeilToInt(125f + userMsgBoardText.preferredHeight + 5f);
            }

            // height and defaultHeight both start at this value.
            viewDatas.Add(new ListItemChatBoardViewData(prefabIndex, designHeight, boardData, memberData));
        }
    }

    public void AddNewElementExtesion(int prefabIndex)

    {
        if (viewDatas == null) return;
    }

    public void AddNewElementRandom()
    {

    }

    #endregion

    /// <summary>
    /// Persisted scroll offset. Every assignment saves the temporary save data immediately, and
    /// OnScrollChange assigns it on each scroll callback.
    /// </summary>
    public static float lastScrollPos
    {
        get
        {
            return UserSaveDataUtil.userTempSaveData.guild.lastViewChatScrollPos;
        }
        set
        {
            UserSaveDataUtil.userTempSaveData.guild.lastViewChatScrollPos = value;
            UserSaveDataUtil.SaveUserTempSaveData();
        }
    }

    public static float _lastScrollPos = 0;

    /// <summary>
    /// Arms CheckMoveToBottomCR and CheckMoveToTopCR: they scroll only while this is true and clear
    /// it once their scroll finishes.
    /// </summary>
    public bool isProcessingMoveScrollPos
    {
        get;
        set;
    }
    /// <summary>
    /// Rebuilds viewDatas from the pooled chat posts and guild members and discards earlier rows;
    /// isInitting makes a nested call during the rebuild return immediately.
    /// </summary>
    public override void InitializeList()
    {
        if (isInitting)
        {
            return;
        }

        this.isInitting = true;
        MultiDataList chatBoardData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;
        MultiDataList guildMemberData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMembersData) as MultiDataList;

        viewDatas = new List<ListItemChatBoardViewData>();
        AddViewdatas(chatBoardData.GetDataAll<GuildBoard>(), guildMemberData);

        Setup(viewDatas.Count);
        this.InternalReload();

        isInitting = false;

        // Scrolls to the bottom only if isProcessingMoveScrollPos was set beforehand.
        CheckMoveToBottom(0.2f);;
    }

    // 当有被删除的view data 的时候，
    public void RemoveViewDataToList()
    {
        // Drops entries flagged needRemove whose board expire_at is positive, then deletes the
        // same board ids, as strings, from the pooled chat data, so a later InitializeList does
        // not read them again. An entry flagged needRemove whose expire_at is zero or less stays
        // in the list at the zero height OnHiddenCR gives it. The layout is rebuilt even when
        // nothing was removed.
        List<string> removeBoardIdList = new List<string>();
        List<ListItemChatBoardViewData> removeViewDatas = viewDatas.FindAll(delegate (ListItemChatBoardViewData obj) { return obj.boardDataRef.expire_at > 0 && obj.needRemove; });
        if (removeViewDatas != null)
        {
            for (int i = 0; i < removeViewDatas.Count; i++)
            {
                removeBoardIdList.Add(removeViewDatas[i].boardDataRef.id.ToString());
            }
            viewDatas.RemoveAll(delegate (ListItemChatBoardViewData obj) { return obj.boardDataRef.expire_at > 0 && obj.needRemove; });

            MultiDataList chatBoardData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;
            chatBoardData.Remove(removeBoardIdList.ToArray());
        }

        Setup(viewDatas.Count);
        this.InternalReload();
    }

    /// <summary>
    /// Appends a batch of new posts and rebuilds the layout; the scroll position is not changed
    /// here.
    /// </summary>
    public void AddViewDataToList(GuildBoard[] chatBoardDatas, MultiDataList guildMemberDatas)
    {
        AddViewdatas(chatBoardDatas, guildMemberDatas);
        Setup(viewDatas.Count);
        this.InternalReload();
    }

    public void CheckMoveToBottom(float animTime = 0.2f)
    {
        StartCoroutine(CheckMoveToBottomCR(animTime));
    }

    public void CheckMoveToTop(float animTime = 0.2f)
    {
        StartCoroutine(CheckMoveToTopCR(animTime));
    }

    public void AutoMoveToAssignIndexPos(int dataIndex, float animTime = 0.2f)
    {
        StartCoroutine(AutoMoveToAssignIndexPosCR(dataIndex, animTime));
    }

    /// <summary>
    /// Restores the saved offset if it lies within the scroll range widened by bufferHeight on each
    /// side, clamped into the range; otherwise scrolls to the leading edge of row dataIndex. With
    /// ScrollPos_Top 0 and ScrollPos_Bottom 1000, a saved 1003 clamps to 1000, while 1010 falls
    /// back to the row position.
    /// </summary>
    public IEnumerator AutoMoveToAssignIndexPosCR(int dataIndex, float animTime = 0.2f)
    {
        if (lastScrollPos < ScrollPos_Bottom + bufferHeight &&
            lastScrollPos > ScrollPos_Top - bufferHeight)
        {
            // 当滚动高度 小于 最终高度的时候，
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(Mathf.Clamp(lastScrollPos, ScrollPos_Top, ScrollPos_Bottom), animTime));
        }
        else
        {
            float assignedIndexPos = GetAssignedIndexScrollPos(dataIndex);
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(assignedIndexPos, animTime));
        }
    }

    public void AutoMoveToLastPos(float animTime = 0.2f)
    {
        StartCoroutine(AutoMoveToLastPosCR(animTime));
    }

    /// <summary>
    /// Being within bufferHeight of an end counts as reached: with ScrollPos_Top at 0, any saved
    /// offset below 5 counts as top.
    /// </summary>
    public bool IsTop()
    {
        return (lastScrollPos < ScrollPos_Top + bufferHeight);
    }
    public bool IsBottom()
    {
        return (lastScrollPos > ScrollPos_Bottom - bufferHeight);
    }

    public bool IsVaildData()
    {
        return ( viewDatas != null && viewDatas.Count > 0);
    }

    #region CoRoutine

    /// <summary>
    /// Uses the same range test as AutoMoveToAssignIndexPosCR, but an out-of-range saved offset
    /// falls back to the bottom.
    /// </summary>
    public IEnumerator AutoMoveToLastPosCR(float animTime = 0.2f)
    {
        if (lastScrollPos < ScrollPos_Bottom + bufferHeight &&
            lastScrollPos > ScrollPos_Top - bufferHeight)
        {
            // 当滚动高度 小于 最终高度的时候，
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(Mathf.Clamp(lastScrollPos, ScrollPos_Top, ScrollPos_Bottom), animTime));
        }
        else
        {
            // 否则移动到最底部；
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(ScrollPos_Bottom, animTime));
        }
    }

    public IEnumerator CheckMoveToBottomCR(float animTime = 0.2f)
    {
        if (isProcessingMoveScrollPos)
        {
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(ScrollPos_Bottom, animTime));
            isProcessingMoveScrollPos = false;
        }
    }

    public IEnumerator CheckMoveToTopCR(float animTime = 0.2f)
    {
        if (isProcessingMoveScrollPos)
        {
            yield return StartCoroutine(ScrollToVertiacalTargetPosCR(0, animTime));
            isProcessingMoveScrollPos = false;
        }
    }
    #endregion
    /// <summary>
    /// Positions a recycled row for data index indexReload and binds it. The row must be a
    /// SceneRoot_Guild_Chat_ListItem, because the cast result is used without a check.
    /// </summary>
    protected override void Reload(GameObject obj, int indexReload)
    {
        obj.transform.name = "item_" + indexReload;

        int skipedIndex = GetLocaltionWithSkip(indexReload);

        Vector3 locationOffset = Vector3.zero;
        if (locationType == eLocationType.USE_INPUT_DATA)
        {
            locationOffset.x = obj.transform.localPosition.x;
            locationOffset.y = obj.transform.localPosition.y;
        }
        else
        {
            locationOffset = new Vector2(overrideX, overrideY);
        }

        locationOffset = GetLocationAppear(locationOffset, skipedIndex);
        obj.transform.localPosition = locationOffset;

        // 循环设置数据
        CommonLib.UI.UGUILibrary.InfinityBaseItem item = obj.GetComponent<CommonLib.UI.UGUILibrary.InfinityBaseItem>();
        if (item != null)
        {
            item.Reload(this, indexReload);

            float interval = viewDatas[indexReload].height;
            if (item.bgImageRect != null)
            {
                // The background follows the current height, which may be mid-animation, not the
                // base height.
                item.bgImageRect.sizeDelta = new Vector2(item.bgImageRect.sizeDelta.x, interval);
            }

            SceneRoot_Guild_Chat_ListItem listItemRef = item as SceneRoot_Guild_Chat_ListItem;
            listItemRef.chatViewRef = sceneRoot_GuildRef != null ? sceneRoot_GuildRef.view_chat : null;
            listItemRef.UpdateByTypeIndex(viewDatas[indexReload], sceneRoot_GuildRef != null ? sceneRoot_GuildRef.view_chat : null);
        }
    }

    /// <summary>
    /// Writes the current row heights into itemSizeDataList by index, so that list must already
    /// hold at least viewDatas.Count entries, as RecalculateListSize builds it. The layout is
    /// rebuilt and redrawn only when the summed header, row and footer length differs from
    /// scrollListSize.
    /// </summary>
    public override void UpdateListSize()
    {
        float length = 0;
        length += listHeaderSize;

        for (int i = 0; i < viewDatas.Count; i++)
        {
            itemSizeDataList[i] = viewDatas[i].height;
            length += viewDatas[i].height;
        }
        length += listFooterSize;

        if (scrollListSize != length)
        {
            scrollListSize = length;
            Setup(false);
            this.InternalReload();

            // reset & redraw list scroll pos.
            OnScrollChange(Vector2.zero, true);

        }
    }

    /// <summary>
    /// Gives the offset of row assignedIndex from the start of the rows: the sum of the heights
    /// before it, header excluded. Heights 80, 150 and 60 with index 2 give 230; an index at or
    /// past the count gives the full row total, and a negative one gives 0.
    /// </summary>
    public float GetAssignedIndexScrollPos(int assignedIndex)
    {
        float assignedIndexScorllPos = 0;

        for (int i = 0; i < viewDatas.Count; i++)
        {
            if (i < assignedIndex)
            {
                assignedIndexScorllPos += viewDatas[i].height;
            }
        }

        return assignedIndexScorllPos;
    }


    /// <summary>
    /// Builds itemSizeDataList afresh, one entry per row in viewDatas order, and computes the total
    /// length including header and footer.
    /// </summary>
    public override void RecalculateListSize()
    {
        #region 計算画面
        scrollListSize = 0;
        itemSizeDataList = new List<float>();

        scrollListSize += listHeaderSize;
        for (int i = 0; i < viewDatas.Count; i++)
        {
            float height = viewDatas[i].height;
            itemSizeDataList.Add(height);
            scrollListSize += height;
        }

        scrollListSize += listFooterSize;
        #endregion
    }

    /// <summary>
    /// Runs the base scroll handling first, then records the offset unless the guild root reports a
    /// tab view in progress. Top and bottom events fire only on the exact scrollbar values 1 and 0.
    /// </summary>
    public override void OnScrollChange(Vector2 vec)
    {
        this.OnScrollChange(vec, false);

        if (sceneRoot_GuildRef != null &&
            !sceneRoot_GuildRef.isProessingShowTabView)
        {
            lastScrollPos = scrollRect.content.anchoredPosition.y;
        }

        // if move stop
        if (scrollRect.verticalScrollbar.value == 1f)
        {
            this.OnReachTopEvent();
        }
        else if (scrollRect.verticalScrollbar.value == 0)
        {
            this.OnReachBottomEvent();
        }
    }

    public void OnReachTopEvent()
    {
        if(OnReachTop != null)
        {
            OnReachTop();
        }
    }

    public void OnReachBottomEvent()
    {
        if(OnReachBottom != null)
        {
            OnReachBottom();
        }
    }

    [ContextMenu("On Hidden JoinApply")]
    public void OnHiddenJoinApply()
    {
        // Hides the first join-application row found; if there is none, OnHiddenCR receives null
        // and exits at once.
        ListItemChatBoardViewData changeViewData = viewDatas.Find(delegate (ListItemChatBoardViewData obj) { return obj.boardDataRef.post_type == (int)GuildBoard.PostType.become_apply; });
        if(viewDatas != null)
        {
            OnHidden(changeViewData, heiddenAnimTime);
        } 
    }
    [ContextMenu("Hidden Assigned Index ListItem")]
    public void HiddenAssignIndexListItemTest()
    {
        HiddenAssignIndexListItem(heiddenIndex);
    }

    public void HiddenAssignIndexListItem(int pHeiddenIndex)
    {
        // Out-of-range indices are ignored.
        if (viewDatas != null && viewDatas.Count > pHeiddenIndex && pHeiddenIndex >= 0)
        {
            ListItemChatBoardViewData changeViewData = viewDatas[pHeiddenIndex];
            OnHidden(changeViewData, heiddenAnimTime);
        }
    }

    /// <summary>
    /// Animation length in seconds for the context-menu and helper hide calls; heiddenIndex picks
    /// the row for the context-menu test.
    /// </summary>
    public float heiddenAnimTime = 2f;

    public int heiddenIndex = 0;
    public void OnHidden(ListItemChatBoardViewData changeViewData, float animTimeShow)
    {
        StartCoroutine(OnHiddenCR(changeViewData, animTimeShow));
    }

    public void OnHiddenList(Scramble.Game.Master.GuildBoard[] changeBoardDatas, float animTimeShow)
    {
        StartCoroutine(OnHiddenListCR(changeBoardDatas, animTimeShow));
    }

    /// <summary>
    /// Hides matching rows one after another, each waiting for the previous animation and removal
    /// to finish; board ids with no row are skipped.
    /// </summary>
    public IEnumerator OnHiddenListCR(Scramble.Game.Master.GuildBoard[] changeBoardDatas, float animTimeShow, bool isSkipAnimation = false)
    {
        for(int i = 0; i < changeBoardDatas.Length; i++)
        {
            ListItemChatBoardViewData changeViewData = viewDatas.Find(delegate (ListItemChatBoardViewData obj) { return obj.boardDataRef.id == changeBoardDatas[i].id; });
            if (changeViewData != null)
            {
                yield return StartCoroutine(OnHiddenCR(changeViewData, animTimeShow, isSkipAnimation));
            }
        }
    }

    /// <summary>
    /// Collapses a row linearly from defaultHeight to 0 over animTimeShow seconds, then flags it
    /// needRemove and runs RemoveViewDataToList. The argument must be the same object held in
    /// viewDatas, since the lookup compares references.
    /// </summary>
    public IEnumerator OnHiddenCR(ListItemChatBoardViewData changeViewData, float animTimeShow, bool isSkipAnimation = false)
    {
        if (changeViewData == null)
        {
            yield break;
        }

        ListItemChatBoardViewData viewData = viewDatas.Find(delegate (ListItemChatBoardViewData obj) { return obj == changeViewData; });
        if (viewData == null)
        {
            yield break;
        }

        float orginalHeight = viewData.defaultHeight;

        float eclipsedTime = 0;

        if (!isSkipAnimation)  // 跳过 动画表示，直接移出该list item；
        {
            while (true)
            {
                // With animTimeShow 2 and 0.5 s elapsed, rate is 0.25 and an 80-high row shows 60.
                // When animTimeShow is 0 the ratio is not finite, fails the rate < 1 test, and the
                // row collapses on the first pass.
                float rate = Mathf.Clamp01(eclipsedTime / animTimeShow);
                if (rate < 1f)
                {
                    float easeRate = rate;
                    if (viewData != null)
                    {
                        viewData.height = (1f - easeRate) * orginalHeight;
                    }
                }
                else
                {
                    viewData.height = 0f;
                    break;
                }
                // Yields before adding deltaTime, so the first frame always uses rate 0.
                yield return null;
                eclipsedTime += Time.deltaTime;
            }
        }

        viewData.height = 0;
        // defaultHeight is zeroed as well, so a later hide of this row starts from 0.
        viewData.defaultHeight = 0;
        viewData.needRemove = true;
        RemoveViewDataToList();
    }

    /// <summary>
    /// Refreshes only the row objects the base list currently holds; other rows get their data on
    /// their next Reload.
    /// </summary>
    public void RefreshVisibleListItems ()
    {
        for (var i = 0; i < listItem.Count; i++)
        {
            SceneRoot_Guild_Chat_ListItem listItemRef = listItem[i].GetComponent<SceneRoot_Guild_Chat_ListItem>();
            if (listItemRef != null)
            {
                listItemRef.Refresh();
            }
        }
    }
}

/// <summary>
/// Per-row model. height is the live value used for layout and changes during a hide animation;
/// defaultHeight is the measured value the animation starts from; prefabIndex picks the row
/// variant; needRemove marks rows that RemoveViewDataToList may delete.
/// </summary>
[System.Serializable]
public class ListItemChatBoardViewData
{
    public GuildBoard boardDataRef;
    public GuildMember memberDataRef;
    public GuildDonateData donateDataRef;
    public float height;
    public float defaultHeight;
    public int prefabIndex;
    public bool needRemove;
    public bool isShowDonateInfoPanel;

    public ListItemChatBoardViewData( int pTypeIndex, float pHeight, GuildBoard pBoardDataRef , GuildMember pMemberDataRef ) 
    {
        this.height = pHeight;
        this.defaultHeight = pHeight;
        boardDataRef = pBoardDataRef;
        memberDataRef = pMemberDataRef;
        prefabIndex = pTypeIndex;
        needRemove = false;
        isShowDonateInfoPanel = false;
    }

    public bool IsProcessed
    {
        get;
        set;
    }
}
