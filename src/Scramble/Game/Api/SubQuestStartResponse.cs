/*
 * Stores the history id from a sub-quest start reply in the pool as a single SubQuestStartData.
 * The type is cleared first, so only the newest start is kept.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	/// <summary>サブクエスト開始レスポンス
	[System.Serializable]
	public class SubQuestStartResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public int user_event_quest_history_id;
		#pragma warning restore 0649
		#endregion

		public SubQuestStartResponse() : base() {
		}

        public override void Execute()
        {
            // The id is wrapped in a new SubQuestStartData rather than pooling this response
            // object itself.
            Scramble.Game.Master.SubQuestStartData _data = new Scramble.Game.Master.SubQuestStartData();
            _data.user_event_quest_history_id = this.user_event_quest_history_id;
			//既存データ削除
            Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.SubQuestStartData);
			//企画データインスタンスを作成
            Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.SubQuestStartData, _data);
		}

	}
}
