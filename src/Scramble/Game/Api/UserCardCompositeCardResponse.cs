/*
 * Applies a card growth reply to the pool. The card and material lists are cleared and refilled
 * from the reply, the user record is added, and a fresh UserCardCompositeCardData replaces any
 * earlier one.
 */
using UnityEngine;

using Norberex.BaseSystem;
 
using Scramble.Lib.Api;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	[System.Serializable]
	public class UserCardCompositeCardResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public Scramble.Game.Master.UserData user=null;
		[SerializeField]
		public Scramble.Game.Master.UserCardData[] user_cards = null;
		[SerializeField]
		public Scramble.Game.Master.UserMaterialData[] user_materials = null;
		#pragma warning restore 0649
		#endregion


        // カード成長API
		public UserCardCompositeCardResponse() : base() {
		}

		public override void Execute() {
			//インスタンスはシングルトンでもよい
			Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
			//既存データ削除
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardData);
			serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserMaterialData);

			//企画データインスタンスを作成 
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserData, user);
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardData, user_cards);
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserMaterialData, user_materials);

            // The new object carries no values from the reply. Its type is cleared first, and it
            // is then added through the AddData overload without an eDataType key.
            UserCardCompositeCardData data = new UserCardCompositeCardData();
            serverDataPool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardCompositeCardData);
            serverDataPool.AddData(data);
		}
	}
}
