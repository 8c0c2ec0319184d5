/*
 * Replaces the pooled user record and the opened-box contents with those in the reply. Each type
 * is cleared before its add, so no entries from earlier replies remain.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	/// <summary>サブクエスト Get（GETコマンド）レスポンス
	[System.Serializable]
	public class SubQuestOpenTreasureBoxResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public Scramble.Game.Master.UserData user=null;
		[SerializeField]
		public Scramble.Game.Master.TreasureBoxData[] treasures=null;
		#pragma warning restore 0649
		#endregion

		//取得GETアクセス時の受取処理に必要
		public SubQuestOpenTreasureBoxResponse() : base() {
		}

		public override void Execute() {
			//インスタンスはシングルトンでもよい
			Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
			//企画データインスタンスを作成 
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserData);
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.RewardStaminaBoxOpenData);
			serverDataPool.AddData(ServerDataPool.eDataType.UserData, user);
			// The treasures array is stored under RewardStaminaBoxOpenData rather than a
			// treasure-box type. Code that reads the opened box has to look under that key.
			serverDataPool.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData,treasures);
		}
	}
}
