/*
 * Runs the base Execute first. It then passes the reply's card array to SetData on the pool's
 * UserCardData list, rather than using the Clear and AddData pair that the other responses use.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api {

	/// <summary>ユーザカード Get（GETコマンド）レスポンス
	[System.Serializable]
	public class UserCardGetCardResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		[SerializeField]
		private Scramble.Game.Master.UserCardData[] user_cards = null;
		#endregion

		//取得GETアクセス時の受取処理に必要
		public UserCardGetCardResponse() : base() {
		}

		public override void Execute() {
			base.Execute();
			//インスタンスはシングルトンでもよい
			Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;

            //既存データ削除
            serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardData).SetData(this.user_cards);
		}
	}
}
