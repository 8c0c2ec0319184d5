/*
 * Fills and opens a popup showing one rank's season reward. The first reward id of the rank's
 * ArenaRankRewardData is resolved to a RewardMasterData, whose master_id identifies the treasure
 * box. The icon, name, content list and item count are all filled from that box. When the rank has
 * no reward data, Setup returns without activating the popup.
 */
namespace Scramble.Game.Home.ArenaView
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using Scramble.Lib.Api;
	using CommonLib.UI.UGUILibrary;
	using Scramble.Game.Common;
	using Scramble.Game.Master;
	using Scramble.Game.World.Common.Detail;

	public class MenuParts_ArenaViewSeasonReward : MonoBehaviour
	{

		[SerializeField]
		private TreasureBoxIcon m_treasureBoxIcon;
		[SerializeField]
		private Text m_treasureNameText;
		[SerializeField]
		private Text m_treasureCountText;
		[SerializeField]
		private MenuParts_QuestDetailReward m_rewardList;
		[SerializeField]
		private ScrollRect m_scroll;
		[SerializeField]
		private PopupAnim m_popupAnim;
		[SerializeField]
		private MenuParts_ButtonSwitch m_closeBtn;

		public void Setup( int rank )
		{
			var data = ArenaRankRewardData.GetWithRank( rank );
			if( data == null ) return;

			gameObject.SetActive( true );

			StartCoroutine( OpenFlow() );

			// Only the first reward id is used, so the list must contain at least one entry.
			int rewardId = data.GetRewardIds()[0];
			var treasureBoxData = RewardMasterData.GetMaster( rewardId );
			SetTreasureBox( treasureBoxData );
			SetTreasureList( treasureBoxData.master_id );
		}

		private void SetTreasureBox( RewardMasterData data )
		{
			m_treasureBoxIcon.SetupWithMasterId( data.master_id );
			m_treasureNameText.text = data.name;
		}

		private void SetTreasureList( int treasureBoxId )
		{
			var treasureBoxDatas = TreasureBoxMasterData.GetWithId( treasureBoxId );
			var masterList = (TreasureMasterList)ServerDataPool.Instance.GetList( ServerDataPool.eDataType.TreasureMasterData );
			// Every treasure row whose treasure_box_id matches is listed, and the count text is
			// the number of rows found.
			var treasureList = (TreasureMasterData[])masterList.SearchAll( "treasure_box_id", treasureBoxId );
			m_rewardList.Setup( treasureList, true );

			m_treasureCountText.text = treasureList.Length.ToString();
		}

		private IEnumerator OpenFlow()
		{
			var isOpen = false;
			
			m_popupAnim.Open( () => isOpen = true );
			// The scroll view is kept at the top each frame until the open animation's callback
			// sets the flag.
			while( !isOpen )
			{
				m_scroll.verticalNormalizedPosition = 1f;
				yield return null;
			}
		}

		private void Awake()
		{
			m_closeBtn.SetOnListener( () => m_popupAnim.Close() );
		}
	}
}
