/*
 * Sends one card's skin change to the server. ReqParam carries the card and skin IDs as serialized
 * fields. The job posts them as JSON to the change_skin API path, and ChangeSkinResponse receives
 * the reply.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	
	/// <summary>ユーザー所持スキン情報変更リクエストジョブ</summary>
	public class ChangeSkinRequestJob : AbstractApiRequestJob<ChangeSkinResponse>
	{
		/// <summary> リクエストパラム</summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>カードID</summary>
			[SerializeField]
			private int card_id;

			/// <summary>スキンID</summary>
			[SerializeField]
			private int skin_id;


			/// <summary>スキン変更のリクエストパラムを作成します。</summary>
			public ReqParam(int cardId, int skinId)
			{
				// Both IDs are stored exactly as given. The constructor does no range or existence
				// check.
				card_id = cardId;
				skin_id = skinId;
			}
		}


		/// <summary>スキン変更リクエストJOBの生成</summary>
		public ChangeSkinRequestJob(ReqParam param) : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}


		/// <summary>リクエストURL</summary>
		static private string URL
		{
			// URL is a static property read inside the base-constructor call, so the address is
			// rebuilt through ServerURL each time a job is created.
			get { return ServerURL.CreateApiURL("api/user_skins/change_skin"); }
		}
	}




	/// <summary>スキン変更レスポンス</summary>
	[System.Serializable]
	public class ChangeSkinResponse : AbstractApiResponse
	{
		public ChangeSkinResponse()
		{
		}


		/// <summary>
		/// Execute is empty, so a successful change stores nothing in ServerDataPool.
		/// </summary>
		public override void Execute()
		{
		}
	}
}
