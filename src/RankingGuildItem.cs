/*
 * Renders one guild row of the ranking list on top of RankingScrollItem, showing rank, medal and
 * frame, guild name, member count, points and emblem. Init marks the row when its guild ID equals
 * the logged-in user's guild_id, which turns on the inherited blinking highlight. Tapping the
 * profile button runs a coroutine that searches guilds by name and opens the information dialog
 * for the result whose ID matches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Scramble.Lib.Api;
using Scramble.Game.Api;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;

public class RankingGuildItem : RankingScrollItem
{
    [SerializeField]
    private ScrambleImage m_imgGuildIcon;
    
	[SerializeField]
	private Text m_memberText;

	public void Init(RankingGuildData data, int sizeheight)
	{
		m_rankingText.text = data.rank.ToString();
		this.SetMedalIcon(data.rank);
		m_userName.text = data.guild_name;
		CheckGuild(data.guild_id);
		
        //プレイヤーはハイライト表示
		m_lightImage.gameObject.SetActive(this.m_isPlayer);

        //メンバー数/最大メンバー数
		m_memberText.text = data.member_count + "/" + data.max_member_count;
		m_pointText.text = data.rank_point.ToString();

        //プロフィールボタン
        m_userProfileButton.onClick.RemoveAllListeners();
        // Listeners are cleared first so that one tap does not also open guilds left over from an
        // earlier Init on the same row.
        m_userProfileButton.onClick.AddListener(()=>
        {
            StartCoroutine(OpenGuildData(data));
        });

        m_imgGuildIcon.useAlphaTexture = true;
        m_imgGuildIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(data.emblem_id));
    }

    public void CheckGuild(int id)
	{
		UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
		if (userData.guild_id == id)
		{
			this.m_isPlayer = true;
		}
		else
		{
			this.m_isPlayer = false;
		}
	}

	protected override void SetMedalIcon(int rank)
	{
		base.SetMedalIcon(rank);

    }

    private IEnumerator OpenGuildData(RankingGuildData data)
    {
        // Uses the inherited m_isOpenDetail guard, so taps made while a search is running are
        // ignored.
        if (this.m_isOpenDetail)
        {
            yield break;
        }
        this.m_isOpenDetail = true;

        // 絞り込み条件

        GuildsFindGuildRequestJob.ReqParam guildParam = new GuildsFindGuildRequestJob.ReqParam();

        // The search is by name, with filters spanning members 1–30 and ranks 0–10000, so several
        // guilds can come back; the ID check below picks the right one.
        guildParam.name = data.guild_name;

        guildParam.member_count_from = 1;
        guildParam.member_count_to = 30;
        guildParam.rank_from = 0;
        guildParam.rank_to = 10000;
        guildParam.activity_type = 0;
        guildParam.guild_location_id = GuildBase.GetID_GuildLocations("全て");
        guildParam.approval_type = 0;
        guildParam.is_joinable_guild = 0;

        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_Guild_FindGuild(guildParam);
        Menu_NowLoading.Instance.Deactive_Connecting(true);
        MultiDataList guildDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildListSearchData) as MultiDataList;
		GuildSearchData[] dataList;
        if (guildDatas != null && guildDatas.GetCount() > 0)
        {
            dataList = guildDatas.GetDataAll<GuildSearchData>();
            if (dataList != null && dataList.Length > 0)
            {

                // Only the first result whose guild.id matches opens a dialog. If none matches or
                // the list is empty, nothing is shown and only the guard is released.
                for (int i = 0; i < dataList.Length; i++)
                {
                    if (dataList[i].guild.id == data.guild_id)
                    {
                        ScrambleDialogUtil.ShowDialog_GuildInformationBase(dataList[i].guild, dataList[i].guild_members, null);
                        break;
                    }
                }
            }
        }
        
        this.m_isOpenDetail = false;
        yield break;
	}
    public override void Reload(InfinityScrollView infinity, int _index)
    {
        base.Reload(infinity, _index);
    }

    public override void SelfReload()
    {
        base.SelfReload();
    }
}
