/*
 * Applies a skip reply to the shared ServerDataPool. For each of the user, item, treasure box,
 * per-stage treasure and soul overflow types, it first clears the pooled entries and then adds the
 * reply's value, so entries from earlier replies are dropped. The per-stage treasures get
 * sequential indexes before they are stored.
 */
using UnityEngine;


using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;

using Scramble.Lib.Api;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	[System.Serializable]
	public class SkipTreasuresResponse : Scramble.Lib.Api.AbstractApiResponse {
		
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public Scramble.Game.Master.UserData user = null;
		[SerializeField]
		public Scramble.Game.Master.UserItemData[] user_items = null;
		[SerializeField]
		public Scramble.Game.Master.SkipTreasuresData[] treasures = null;
		[SerializeField]
		public Scramble.Game.Master.SkipTreasureBoxData treasure_box = null;
		[SerializeField]
		public Scramble.Game.Master.SoulOverflowData over_flow = null;
		#pragma warning restore 0649
		#endregion

		public SkipTreasuresResponse() : base() {
		}

		public override void Execute() {
			//ユーザーデータの更新
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, user);
			//保持アイテムデータ更新
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserItemData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserItemData,user_items);
			//宝箱データ更新
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.SkipTreasureBoxData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.SkipTreasureBoxData,treasure_box);
			//次ステージ開放データ更新
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.SkipTreasuresData);
			if(treasures!=null && treasures.Length != 0){
				//インデック調整
				int _stageNo=0;
				// Indexes follow array order from zero, overwriting any Index that came in the
				// reply. For example, three treasures get Index 0, 1 and 2.
				foreach(SkipTreasuresData _item in treasures)
					_item.Index=_stageNo++;
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.SkipTreasuresData,treasures);
			}
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.SoulOverflowData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.SoulOverflowData,over_flow);
		}
	}
}
