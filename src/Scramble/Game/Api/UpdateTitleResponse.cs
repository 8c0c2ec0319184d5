/*
 * Clears the pooled UserData and adds the reply's user, so later reads see the record returned by
 * the title update.
 */
using UnityEngine;
using System;

using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;

using Scramble.Lib.Api;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateTitleResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		[SerializeField]
		public Scramble.Game.Master.UserData user=null;
		#endregion

		public UpdateTitleResponse() : base() {
		}

		public override void Execute() {
			//企画データインスタンスを作成 
			ServerDataPool serverDataPool=ServerDataPool.Instance;
			serverDataPool.Clear(ServerDataPool.eDataType.UserData);
			serverDataPool.AddData(ServerDataPool.eDataType.UserData,user);
		}
	}
}
