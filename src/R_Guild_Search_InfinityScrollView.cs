/*
 * Shows guilds from either the recommendation list or the search results in ServerDataPool as an
 * infinite scroll list; the owning search view's viewMode decides which. InitializeList copies the
 * pooled entries into an array, Reload binds recycled rows to that array by index, and a row click
 * opens the guild information dialog through OnClickListItem. guildView_search_Ref must be set
 * before InitializeList, which reads its mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Scramble.Lib.Api;
using Scramble.Game.Master;
public class SceneRoot_Guild_Search_InfinityScrollView : CommonLib.UI.UGUILibrary.InfinityScrollView
{
    public SceneRoot_GuildView_Search guildView_search_Ref
    {
        get;
        set;
    }
    public bool initted
    {
        get;
        set;
    }
    /// <summary>
    /// Filled by InitializeList. When the pool list is missing, it keeps its previous contents
    /// while the row count drops to 0.
    /// </summary>
    GuildSearchData[] guildBaseDatas;
    #region 操作、处理方法
    public override void InitializeList()
    {
        if (isInitting)
        {
            return;
        }
        this.isInitting = true;

        MultiDataList guildBaseData; 
        if(this.guildView_search_Ref.viewMode == SceneRoot_GuildView_Search.ListViewMode.recommand)
        {
            guildBaseData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListRecommendData) as MultiDataList;
        }
        else
        {
            guildBaseData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListSearchData) as MultiDataList;
        }

        int dataCount = 0;

        // GuildBaseData;
        if (guildBaseData != null)
        {
            guildBaseDatas = guildBaseData.GetDataAll<GuildSearchData>();
            dataCount = guildBaseDatas.Length;
        }

        this.Setup(dataCount);
        this.InternalReload();
        isInitting = false;

        this.initted = true;
    }
    #endregion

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
        CommonLib.UI.UGUILibrary.InfinityBaseItem contentItem = obj.GetComponent<CommonLib.UI.UGUILibrary.InfinityBaseItem>();
        if (contentItem != null)
        {
            contentItem.Reload(this, indexReload);

            // Rows past the end of the array are positioned but keep their old content.
            if (guildBaseDatas != null && indexReload < guildBaseDatas.Length)
            {
                SceneRoot_Guild_Search_InfinityScrollView_ListItem itemRef = contentItem as SceneRoot_Guild_Search_InfinityScrollView_ListItem;
                itemRef.UpdateItem(guildBaseDatas[indexReload], indexReload, OnClickListItem);
            }
        }
    }

    /// <summary>
    /// Null data is ignored; otherwise the dialog receives the guild, its member list and the guild
    /// scene root.
    /// </summary>
    private void OnClickListItem(GuildSearchData guidBaseDataRef)
    {
        if(guidBaseDataRef == null)
        {
            return;
        }
        ScrambleDialogUtil.ShowDialog_GuildInformationBase(guidBaseDataRef.guild, guidBaseDataRef.guild_members, this.guildView_search_Ref.sceneRoot_GuildRef);
    }

}

/// <summary>
/// Pairs a guild with a row height.
/// </summary>
[System.Serializable]
public class ListItemGuildBaseViewData
{
    public GuildBase GuildBaseDataRef;

    public float height;

    public ListItemGuildBaseViewData(float pHeight, GuildBase pGuildBaseDataRef)
    {
        this.height = pHeight;
        GuildBaseDataRef = pGuildBaseDataRef;
    }
}
