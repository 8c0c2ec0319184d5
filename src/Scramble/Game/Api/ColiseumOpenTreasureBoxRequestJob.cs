/*
 * Opens a coliseum treasure box. ReqParam holds the user's coliseum entry ID, which the job posts
 * as JSON to the open_coliseum_treasure_box path. ColiseumOpenTreasureBoxResponse receives the
 * awarded treasures and the updated user. Its Execute first runs the base response handling, then
 * replaces the pool's reward entry with this response's treasures and stores the user data.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	/// <summary>闘神武台宝箱開放リクエストジョブ</summary>
	public class ColiseumOpenTreasureBoxRequestJob : AbstractApiRequestJob<ColiseumOpenTreasureBoxResponse>
	{
		/// <summary> リクエストパラム</summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>user_coliseum_id</summary>
			[SerializeField]
			private int user_coliseum_id;

			/// <summary>宝箱開放のリクエストパラムを作成します。</summary>
			public ReqParam(int _user_coliseum_id)
			{
				// The ID is sent unchanged. Choosing a valid entry is left to the caller and the
				// server.
				user_coliseum_id = _user_coliseum_id;
			}
		}


		/// <summary>闘神武台宝箱開放リクエストJOBの生成 </summary>
		public ColiseumOpenTreasureBoxRequestJob(ReqParam reqParam) : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, reqParam)
		{		
		}


		/// <summary>リクエストURL</summary>
		static private string URL
		{
			get{
				return ServerURL.CreateApiURL("api/battles/open_coliseum_treasure_box");
			}
		}		
	}
	
	/// <summary>闘神武台宝箱開放レスポンス</summary>
	[System.Serializable]
	public class ColiseumOpenTreasureBoxResponse : AbstractApiResponse
	{
		/// <summary>獲得アイテムデータ</summary>
		[SerializeField] public TreasureBoxData[] treasures;

		/// <summary>獲得後のユーザーデータ</summary>
		[SerializeField] public UserData user;

		public ColiseumOpenTreasureBoxResponse()
		{
		}


		public override void Execute()
		{
			// Base handling runs before anything here is written to the pool.
			base.Execute();

			// 獲得報酬を保存
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RewardStaminaBoxOpenData);
			// The reward slot is cleared on the line just before this one, so afterwards it holds
			// only this response's treasures. With an empty array the slot ends up holding that
			// empty array.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData, treasures);
			
			// ユーザー情報を保存
			ServerDataPool.Instance.AddData(user);
		}
		
	}
}
