/*
 * A guild chat board post: a typed message with its author, content and timestamps.
 * GuildBase.UpdateMyGuildAllInfo drops posts whose user_id is negative before storing the rest as
 * chat board data. option_param carries extra data for some post types, such as the recruit battle
 * id that GetMimicRecruitBattleID reads.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	[Serializable]
	public class GuildBoard : IdMatchData
	{
		public int user_id;
        public string user_name;
        public int icon_id;
		public int post_type;
		public string post_content;
        public string option_param;
		public long created_at;
		public long expire_at;

		/// <summary>
		/// These numeric values are what post_type holds, so renumbering them changes how stored
		/// posts are read.
		/// </summary>
		public enum PostType : int{
			none = 0,
			text = 1,
            stone_request = 2,
            mock_battle = 3,
            mock_battle_watch = 4,
            mock_battle_result = 5,
            replay = 6,
            become_apply = 7,
            become = 8,
            leave = 9,
            kick = 10,
            profile_edit = 11,
            member_promotion = 12,
            member_relegation = 13
		};

        /// <summary>
        /// Copies the author, type, content, timestamps, name and icon from the target; id and
        /// option_param stay unchanged.
        /// </summary>
        public void Clone(GuildBoard cloneTarget)
        {
            this.user_id = cloneTarget.user_id;
            this.post_type = cloneTarget.post_type;
            this.post_content = cloneTarget.post_content;
            this.created_at = cloneTarget.created_at;
            this.expire_at = cloneTarget.expire_at;
            this.user_name = cloneTarget.user_name;
            this.icon_id = cloneTarget.icon_id;
        }

        /// <summary>
        /// Builds a sample post whose id is board_last + 1, so board_last 10 gives 11. Both
        /// created_at and expire_at are set to the current local time as Unix time. Each type gets
        /// fixed sample text, and PostType.none leaves post_content null.
        /// </summary>
        public static GuildBoard CreateTestGuildBoard(PostType postType, int board_last, int userId)
		{
			GuildBoard _newBoard = new GuildBoard ();

			_newBoard.post_type = ( int)postType;
			_newBoard.created_at = new UnixTime ( DateTime.Now ).Unix;
			_newBoard.expire_at = new UnixTime (DateTime.Now).Unix;
			_newBoard.user_id = userId;
			_newBoard.id = board_last + 1;

			switch (postType) {
			case GuildBoard.PostType.text:
				_newBoard.post_content = "こんにちは。";

				break;
            case GuildBoard.PostType.stone_request:
                _newBoard.post_content = "カードリクエスト";
				
                break;
            case GuildBoard.PostType.mock_battle:
                _newBoard.post_content = "模擬戦募集";

                break;
            case GuildBoard.PostType.mock_battle_watch:
                _newBoard.post_content = "模擬戦募集";

                break;
            case GuildBoard.PostType.mock_battle_result:
                _newBoard.post_content = "模擬戦募集";

                break; 
            case GuildBoard.PostType.replay:
                _newBoard.post_content = "模擬戦募集";

                break;
            case GuildBoard.PostType.become_apply:
                _newBoard.post_content = "模擬戦募集";

                break;
            case GuildBoard.PostType.become:
				_newBoard.post_content = "User007さんが参加しました。";

				break;
            case GuildBoard.PostType.leave:
				_newBoard.post_content = "User007さんが離脱しました。";

				break;
            case GuildBoard.PostType.kick:
				_newBoard.post_content = "User007さんが追放されました。";

				break;
        
            case GuildBoard.PostType.profile_edit:
                _newBoard.post_content = "User001さんがギルド情報を変更しました。";

                break;

            case GuildBoard.PostType.member_promotion:
                _newBoard.post_content = "ユーザ001が昇格されました。";
                break;
            case GuildBoard.PostType.member_relegation:
                _newBoard.post_content = "ユーザ002が降格されました。";

                break;
			}

			return _newBoard;
		}

        /// <summary>
        /// talkのBoardに格納されている場合@で参照すると、模擬戦データになる
        /// </summary>
        /// <returns>参照してない場合は-1</returns>
        public int GetMimicRecruitBattleID()
        {
            int _id;
            // Only mock_battle posts with an integer option_param give an id. For example, "42"
            // returns 42, while an empty or non-numeric value, or any other post type, returns -1.
            if ( this.post_type == (int)GuildBoard.PostType.mock_battle && !string.IsNullOrEmpty( this.option_param ) && int.TryParse( this.option_param, out _id ) )
            {
                return _id;
            }
            return -1;
        }
	}
}
