/*
 * Starts an event sub-quest by posting JSON with the quest id and a nested user object that names
 * the deck number, supporter user id and static deck id. The reply is decoded as a
 * SubQuestStartResponse.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	public class SubQuestStartRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<SubQuestStartResponse> {
		#region 通信パラメータ送受信構造体  

		/// <summary>
		/// This class is serialized as the nested user object inside the request body. It only
		/// copies its three constructor arguments into its fields.
		/// </summary>
		[System.Serializable]
		public class User {
			#pragma warning disable 0649
			[SerializeField]
			private int deck_no;
			[SerializeField]
			private int supporter_user_id;
			[SerializeField]
			private int static_deck_id;
			#pragma warning restore 0649

			public User(int _deck_no, int _supporter_user_id, int _static_deck_id) {
				deck_no = _deck_no;
                supporter_user_id = _supporter_user_id;
                static_deck_id = _static_deck_id;
            }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			/// <summary>
			/// The quest id is sent as a string, the same type SubQuestFinishResponse uses for
			/// event_quest_id.
			/// </summary>
			[SerializeField]
			private string event_quest_id;
			[SerializeField]
			private User user;
			#pragma warning restore 0649
			public ReqParam(string _event_quest_id, User _user) {
				event_quest_id=_event_quest_id;
                user=_user;
			}
		}
		#endregion


		/// <summary>
		/// サブクエスト開始
		/// レスポンスAPI
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		public SubQuestStartRequestJob(ReqParam param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}

		private static string URL
		{
			get
			{
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/event_quests/start");
			}
		}
	}
}
