/*
 * After a deposit update, clears the pooled UserData and adds the user record from the reply, so
 * later reads see the record this response returned.
 */
using UnityEngine;
using System;

using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;

using Scramble.Lib.Api;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateDepositResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public Scramble.Game.Master.UserData user = null;
		#pragma warning restore 0649
		#endregion

		public UpdateDepositResponse() : base() { 
		}

		public override void Execute() {
			//企画データインスタンスを作成 
			ServerDataPool serverDataPool = ServerDataPool.Instance;
			serverDataPool.Clear(ServerDataPool.eDataType.UserData);
			serverDataPool.AddData(ServerDataPool.eDataType.UserData,user);
		}
	}
}
