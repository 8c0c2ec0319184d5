/*
 * Builds one row of the arena rank ladder from an ArenaRankData record. The row shows the required
 * points, the open-cost range of the rank's treasure boxes, the arena and season-box icons, the
 * title, the reward buttons and a divider line. Setup shows gray icons instead of colored ones
 * when the row's rank is above the highest rank the user has reached. Only for the user's current
 * rank does it instantiate an effect, which stays hidden until effectActive turns it on. Button
 * clicks hand the row's rank back through the caller's callbacks.
 */
namespace Scramble.Game.Home.ArenaView
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;
	using Scramble.Lib.Api;
	using Scramble.Lib.Util;
	using Norberex.BaseSystem.AB;
	using Scramble.Game.Common;
	using Scramble.Game.Master;
	using System.Linq;

	public class MenuParts_ArenaView : MonoBehaviour
	{

		[SerializeField]
		private MenuParts_ArenaFriend m_friends;
		[SerializeField]
		private Text m_needPointText;
		[SerializeField]
		private ArenaIcon m_arenaIcon;
		[SerializeField]
		private ArenaIcon m_arenaGrayIcon;
		[SerializeField]
		private ArenaTitle m_arenaTitle;
		[SerializeField]
		private Transform m_effectAnchor;
		[SerializeField]
		private TreasureBoxIcon m_treasureBoxIcon;
		[SerializeField]
		private TreasureBoxIcon m_treasureBoxGrayIcon;
		[SerializeField]
		private GameObject m_treasureBoxEffectObj;
		[SerializeField]
		private Button m_treasureBoxBtn;
		[SerializeField]
		private Button m_campaignBtn;
		[SerializeField]
		private GameObject m_lineObj;
		[SerializeField]
		private GameObject m_resetLineObj;
		[SerializeField]
		private Text m_resetPointText;
		[SerializeField]
		private Text m_arcanaCountText;
		[SerializeField]
		private Button m_detailBtn;

		[SerializeField]
		private GameObject m_nowObj;
		[SerializeField]
		private GameObject m_otherObj;

		/// <summary>
		/// The setter does nothing when no effect was instantiated, which is the case for every row
		/// except the user's current rank, so callers can set it on all rows.
		/// </summary>
		public bool effectActive
		{
			set
			{
				if( m_effectObj != null ) m_effectObj.SetActive( value );
			}
		}

		private GameObject m_effectObj;

		public IEnumerator Setup( ArenaRankData data, int userRank, int maxRank, int seasonMaxRank, System.Action<int> rateCB, System.Action<int> seasonCB )
		{

			BattleRewardData rewardData = BattleRewardData.GetWithID( data.battle_reward_id );

			var com = AssetManager.Instance;
			bool isLeague = data.image_name != "_01";

			SetText( data );
		
			// The row counts as beyond reach when its rank exceeds the user's highest rank: with
			// maxRank 5 and data.rank 7, both gray icons are shown and set up instead of the
			// colored ones.
			bool isAberrant = ( maxRank < data.rank );
			m_arenaIcon.gameObject.SetActive( !isAberrant );
			m_arenaGrayIcon.gameObject.SetActive( isAberrant );
			if( !isAberrant )
				m_arenaIcon.Setup( data.rank );
			else
				m_arenaGrayIcon.Setup( data.rank );
			m_treasureBoxIcon.gameObject.SetActive( !isAberrant );
			m_treasureBoxGrayIcon.gameObject.SetActive( isAberrant );
			if( !isAberrant )
				m_treasureBoxIcon.SetupSeasonTreasureWithRank( data.rank );
			else
				m_treasureBoxGrayIcon.SetupSeasonTreasureWithRank( data.rank );
			// The box glow appears only on the row whose rank equals the user's season maximum
			// rank.
			m_treasureBoxEffectObj.SetActive( data.rank == seasonMaxRank );
			m_arenaTitle.SetupWithArenaRankData( data );
			m_detailBtn.onClick.AddListener( () =>
			{
				rateCB( data.rank );
			});
			m_treasureBoxBtn.onClick.AddListener( () =>
			{
				seasonCB( data.rank );
			});
			// The campaign button is visible if either campaign flag is set, but its click
			// listener is attached in both cases.
			m_campaignBtn.gameObject.SetActive( rewardData.is_campaign || rewardData.is_crush_fort_campaign );
			m_campaignBtn.onClick.AddListener( () =>
			{
				ScrambleDialogUtil.ShowDialog_CampaignHelp( rewardData.campaign_ids, rewardData.campaign_cards );
			});

			// エフェクトがある場合使う
			if( data.rank == userRank )
			{
				// effect
				var obj = com.GetAsset( "singleassets/" + data.effect_path, typeof(GameObject) ) as GameObject;
				if( obj != null )
				{
					m_effectObj = Instantiate<GameObject>( obj );
					// The new effect starts hidden; Menu_ArenaView turns it on for all rows after
					// the whole list is built.
					effectActive = false;
					UGUIUtil.BindTransform(m_effectAnchor, m_effectObj.transform);
				}
			}

			m_nowObj.SetActive( data.rank == userRank );
			m_otherObj.SetActive( data.rank != userRank );

			SetLine( data, isLeague );

			m_friends.Setup( data.rank, userRank );

			yield break;
		}

		public void ReloadFriends()
		{
			m_friends.Reload();
		}

		private void SetText( ArenaRankData data )
		{
			m_needPointText.text = data.required_point + "～";

			var battleReward = BattleRewardData.GetWithID( data.battle_reward_id );
			TreasureBoxMasterData[] costs = battleReward.GetTreasureBoxMasterDataList();
			// Enumerable.Min and Max throw on an empty sequence, so the rank's reward must list at
			// least one box. With open costs 3, 3 and 5 the text is "×3～5"; if every cost is
			// equal, only "×3" is shown.
			int minCost = costs.Select( item => item.open_cost ).Min();
			int maxCost = costs.Select( item => item.open_cost ).Max();
			string countText = "×" + minCost;
			if( minCost != maxCost ) countText += "～" + maxCost;
			m_arcanaCountText.text = countText;
		}

		private void SetLine( ArenaRankData data, bool isLeague )
		{
			// The previous rank's record supplies the comparison value; when none is returned, as
			// can happen for rank 1, 0 is used instead.
			var prevData = ArenaRankData.GetWithRank( data.rank - 1 );
			int prevPoint = prevData == null ? 0 : prevData.season_initial_rank_point;
			// With equal values, the plain line is shown, except on rank 1. With different values,
			// the reset line is shown instead: for example, previous 1000 and this row 1200 show
			// the reset line with "1200".
			bool isReset = ( data.season_initial_rank_point == prevPoint );
			m_lineObj.SetActive( data.rank != 1 && isReset );
			m_resetLineObj.SetActive( !isReset );
			m_resetPointText.text = data.season_initial_rank_point.ToString();
		}
	}
}
