/*
 * Applies the treasure-box reply. After base.Execute(), it looks up the quest detail named by
 * QuestFinishData. It then clears and refills the stamina-box and soul-overflow pool types from
 * treasures and over_flow, and stores the returned user record.
 */
using UnityEngine;
using Boo.Lang;
using Scramble.Lib.Api;
using Scramble.Game.Master;

///---------------------------------------------
/// <summary>
/// 「クエスト宝箱OPEN」APIで受け取るJSONの型
/// </summary>
///---------------------------------------------
namespace Scramble.Game.Api
{
	[System.Serializable]
	public class QuestOpenTreasureBoxResponse : AbstractApiResponse
	{
		[SerializeField] public TreasureBoxData[] treasures;
		[SerializeField] public UserData user;
        [SerializeField] public SoulOverflowData over_flow;

		public override void Execute()
		{
            base.Execute();

			// IDを持つクリアしているかどうか判断する
			QuestFinishData finsihData = QuestFinishData.GetData();
			// int.Parse throws on a null or non-numeric quest_detail_id, which stops Execute
			// before any of the pool updates below.
			UserQuestDetailData detailData = UserQuestDetailData.GetWithDetailId(int.Parse(finsihData.quest_detail_id));
			int preStatus = (detailData != null) ? detailData.status : (int)eQuestDetailStatus.INCOMPLETE;

            // 体力回復宝箱情報
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RewardStaminaBoxOpenData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.SoulOverflowData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData, treasures);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.SoulOverflowData, over_flow);
            // The user record goes through the single-argument AddData overload, the same way
            // RecoveryStaminaResponse stores its user.
            ServerDataPool.Instance.AddData(user);
		}
	}


}
//EOF
