/*
 * Guild membership record with role, donation totals, ranking points and nested user data. A
 * leaved_at of 0 marks a current member, and GuildBase.GetMyGuildMember relies on this when it
 * picks the highest id.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
	[Serializable]
	public class GuildMember : IdMatchData
	{
        public int guild_role_id;
        public int donation_amount_today;
        public int donation_amount_weekly;
		public int ranking_point;
        public int guild_id;
        public string guild_name;
		public int guild_emblem_id;
        public int leaved_at;

		public UserData user;// ユーザー情報
		public AbstractUserDeckData active_deck;//編成デッキ情報（Optional）

        /// <summary>
        /// Adds a "user_id" key on top of "id". A missing user gives false, and obj is unboxed as
        /// int, so a non-int value throws.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
		{
			bool _result = false;
            switch (searchObject)
            {
                case "id":
                    _result = ((int)obj == this.id) ? true : false;
                    break;
                case "user_id":
                    _result = (this.user != null && (int)obj == this.user.id) ? true : false;
                    break;
            }
            return _result;
        }

	}


}
