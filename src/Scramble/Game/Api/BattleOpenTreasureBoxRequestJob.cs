/*
 * POSTs the battle history id and whether the player chose to open the treasure box. The reply is
 * parsed as BattleOpenTreasureBoxResponse, which stores the treasures, user and overflow data.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Api
{
	public class BattleOpenTreasureBoxRequestJob : AbstractApiRequestJob<BattleOpenTreasureBoxResponse>
	{
		public BattleOpenTreasureBoxRequestJob(ReqParam reqParam) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, reqParam)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/open_treasure_box");}
		}
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]private int user_battle_history_id;			// バトル履歴ID
			[SerializeField]private bool is_open_treasure_box; 			// 宝箱を開けたかどうか

			public ReqParam(int _user_battle_history_id, bool _is_open_treasure_box)
			{
				user_battle_history_id = _user_battle_history_id;
				is_open_treasure_box = _is_open_treasure_box;
			}
		}
	}
}
