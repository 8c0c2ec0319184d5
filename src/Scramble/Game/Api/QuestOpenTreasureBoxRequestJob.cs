/*
 * Posts the history id of a quest detail and a boolean is_open_treasure_box flag to
 * api/quests/open_treasure_box, and the reply is parsed as QuestOpenTreasureBoxResponse.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

///---------------------------------------------
/// <summary>
/// 「クエスト宝箱OPEN」APIを叩くときの型
/// </summary>
///---------------------------------------------
namespace Scramble.Game.Api
{
	public class QuestOpenTreasureBoxRequestJob : AbstractApiRequestJob<QuestOpenTreasureBoxResponse>
	{
		public QuestOpenTreasureBoxRequestJob(ReqParam reqParam) : base(URL, eRequestType.JSON_POST, null, reqParam)
		{
		}

		[Serializable] public class ReqParam : AbstractHttpJsonRequestParam
		{
			/// <summary>
			/// These fields are private but marked SerializeField, so Unity's serializer still
			/// writes them under their field names, and renaming one changes the request.
			/// </summary>
			[SerializeField] private int user_quest_detail_history_id;
			[SerializeField] private bool is_open_treasure_box;
			public ReqParam(int _user_quest_detail_history_id, bool _is_open_treasure_box)
			{
				user_quest_detail_history_id = _user_quest_detail_history_id;
				is_open_treasure_box = _is_open_treasure_box;
			}
		}

		/// <summary>
		/// Rebuilt through ServerURL.CreateApiURL on every read; the constructor reads it once when
		/// it hands it to the base.
		/// </summary>
		private static string URL { get { return ServerURL.CreateApiURL("api/quests/open_treasure_box"); } }
	}

}
//eof
