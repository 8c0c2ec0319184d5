/*
 * Shows one guild in the search list: rank, name, arena points, member count and emblem, with a
 * background that marks the player's own guild. The owning list calls UpdateItem to bind the data
 * and a click callback, and the button wired in Awake forwards each click with the bound guild.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.EventSystems;
using Scramble.Game.Master;

public class SceneRoot_Guild_Search_InfinityScrollView_ListItem : CommonLib.UI.UGUILibrary.InfinityBaseItem
{
    #region event values & event listeners

    #region UI Components
    public Button itemButton;
    public Text txt_rankingNo;
    public Text txt_guildName;
    public Text txt_guildRankingPoint;
    public Text txt_memberCount;
    public ScrambleImage img_guildIcon;
    public Image bg_other;
    public Image bg_self;
    #endregion

    #endregion
    #region 公有变量

    /// <summary>
    /// Set only through UpdateItem; clicks are ignored until both this callback and the guild data
    /// are present.
    /// </summary>
    private System.Action<GuildSearchData> onClickListItem
    {
        get;
        set;
    }
    #endregion

    GuildSearchData guildBaseRef;

    #region 普通函数方法（生成、点击触发、赋值、显示切换）

    public void Awake()
    {
        if(itemButton != null)
        {
            itemButton.onClick.AddListener(OnClickItem);
        }
    }

    public void OnClickItem()
    {
        if(this.onClickListItem != null && this.guildBaseRef != null)
        {
            onClickListItem(this.guildBaseRef);
        }
    }

    public void UpdateItem(GuildSearchData guildBase, int index, System.Action<GuildSearchData> onClickListItem)
    {
        // Rebinding the same object returns early, so neither the click callback nor the
        // background is refreshed; a null argument leaves the previous content shown.
        if(this.guildBaseRef == guildBase)
        {
            return;
        }

        if(guildBase == null)
        {
            return;
        }
        
        this.guildBaseRef = guildBase;

        // Rank is the list position plus one, so index 0 shows 1.
        this.txt_rankingNo.text = string.Empty + (index + 1);
        this.txt_guildName.text = guildBase.guild.GetName_WithCharLimit();
        this.txt_guildRankingPoint.text = string.Empty + guildBase.guild.total_arena_point;
        // Shows current members over the maximum, for example 11/20.
        this.txt_memberCount.text = string.Empty + guildBase.guild.member_count + "/" + guildBase.guild.max_member_count; // 11/20

        this.img_guildIcon.useAlphaTexture = true;
        this.img_guildIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(guildBase.guild.emblem_id, 0), null);

        this.onClickListItem = onClickListItem;

        UpdateView_Bg();
    }

    void UpdateView_Bg()
    {
        if(this.guildBaseRef == null)
        {
            return;
        }

        bool isSelf = false;

        // 是当前选中的公会，就显示；
        GuildBase infoGuild = this.guildBaseRef.guild;
        // The own guild is found by matching ids with GetMyGuildInfo; a player with no guild sees
        // bg_other on every row.
        GuildBase myGuild = GuildBase.GetMyGuildInfo();
        if (myGuild != null && 
            infoGuild != null && 
            myGuild.id == infoGuild.id)
        {
            isSelf = true;
        }



        // Exactly one of the two backgrounds is active.
        bg_other.gameObject.SetActive(!isSelf);
        bg_self.gameObject.SetActive(isSelf);
    }
    #endregion
}
