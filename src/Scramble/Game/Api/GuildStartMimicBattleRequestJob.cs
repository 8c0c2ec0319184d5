/*
 * Starts a guild mimic battle by POSTing JSON to the start_mimic_battle endpoint. ReqParam nests a
 * User (deck number) and an Enemy (user id and deck number) alongside battle, room, match-time and
 * host fields. Errors go straight to base handling while auto-retry still has attempts left; once
 * retries are used up the body is parsed, and three codes show a dialog and abort HttpManager
 * while the rest reach the base handler.
 */
using System;
using UnityEngine;
using Scramble.Lib;
using Norberex.BaseSystem.Http;

namespace Scramble.Game.Api
{
	using Scramble.Lib.Api;

	public class GuildStartMimicBattleRequestJob : AbstractApiRequestJob<GuildStartMimicBattleResponse>
	{
		[Serializable]
		public class User
		{
			/// <summary>
			/// These fields are private, so [SerializeField] is what lets Unity serialization write
			/// them into the request.
			/// </summary>
			[SerializeField]
			private int deck_no;
			public User(int _deck_no)
			{
				this.deck_no = _deck_no;
			}
		}
		[Serializable]
		public class Enemy
		{
			[SerializeField]
			private int user_id;
			[SerializeField]
			private int deck_no;
			public Enemy(int _user_id, int _deck_no)
			{
				this.user_id = _user_id;
				this.deck_no = _deck_no;
			}
		}
		[Serializable]
		public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
		{
			[SerializeField]
			public int guild_mimic_battle_id = 0;
			[SerializeField]
			private string battle_id;
			[SerializeField]
			private User user;
			[SerializeField]
			private Enemy enemy;
			[SerializeField]
			private bool is_fixed_level;
			[SerializeField]
			private bool is_exhibition;
			[SerializeField]
			private int matched_msec;
			[SerializeField]
			private string room_id;
			[SerializeField]
			private bool is_host;
			/// <summary>
			/// Note the argument order: _is_exhibition comes before _is_fixed_level, the reverse of
			/// the field order, so swapping them at a call site still compiles.
			/// </summary>
			public ReqParam(string _battle_id, User _user, Enemy _enemy, bool _is_exhibition, bool _is_fixed_level, int _matched_msec, string _room_id,
				int _guild_mimic_battle_id, bool _is_host)
			{
				this.guild_mimic_battle_id = _guild_mimic_battle_id;
				this.battle_id = _battle_id;
				this.user = _user;
				this.enemy = _enemy;
				this.is_fixed_level = _is_fixed_level;
				this.is_exhibition = _is_exhibition;
				this.matched_msec = _matched_msec;
				this.room_id = _room_id;
				this.is_host = _is_host;
			}
		}

		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/guilds/start_mimic_battle");
			}
		}
		internal override void OnErrorResponce(System.Object error)
		{
			// Example: with maxAutoRetryNum 3, counts 0 to 2 hand the error to the base handler
			// untouched and only at count 3 is the body parsed; with isAutoRetry false it is
			// parsed at once.
			if (this.isAutoRetry && this.autoRetryCnt < this.maxAutoRetryNum)
			{
				base.OnErrorResponce(error);
				return ;
			}

			WWW dataWWW = (WWW)error;
			CommonResponse<ErrorHnaderResponse> error_info;
			try
			{
				bool isValidHash;
				error_info = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(dataWWW, out isValidHash));
				error_info.isValidHash = isValidHash;
			}
			catch(Exception) { base.OnErrorResponce(error); return; }
			if (error_info != null && error_info.Message != null && error_info.ErrorCode != null)
			{
				var manager = Norberex.BaseSystem.Http.HttpManager.Instance;
				switch (error_info.ErrorCode)
				{
				// These two codes break out of the switch and reach the base handler like unknown
				// codes.
				case "E21202":// 端末無効
				case "E21203":// エクスキュートトークンが有効じゃない
					break;
				case "E21204":// すでにバトル開始してた
				case "E21206":// マスターデータのバージョンが古い
				case "E21201":
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);
					Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				default:
					break;
				}
			}
			base.OnErrorResponce(error);
		}
		public GuildStartMimicBattleRequestJob(ReqParam param) : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
	}
}
