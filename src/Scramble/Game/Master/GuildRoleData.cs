/*
 * Describes a guild role and its permission flags, where a flag equal to 1 grants the right. Role
 * ids are ranked with a smaller id meaning a higher role, so the expel and role-change checks need
 * both the flag and a strictly lower id than the target's. Ids 1 and 4 are treated as the top and
 * bottom roles.
 */
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable] public class GuildRoleData : IdMatchData
	{
		/// <summary>name </summary>
		public string name;
        /// <summary>加入承認 </summary>
        public int auth_member_become_approve;
        /// <summary>メンバー追放 </summary>
        public int auth_member_reject;
		/// <summary>ギルド編集(エンブレム、名称、ギルドステータス、ギルド連絡板)</summary>
        public int auth_mod_guild_profile;
        /// <summary>権限変更 </summary>
        public int auth_appoint;

        #region 権限チェック系
        public bool HasAuth_rejectUserJoin()
        {
            return auth_member_become_approve == 1;
        }

        public bool HasAuth_EditGuild()
        {
            return auth_mod_guild_profile == 1;
        }

        //自分のほうが上（数値的に）であるか
        public bool HasAuth_MemberExpulsion(GuildRoleData otherMemberRole)
        {
            // For example, role 2 with auth_member_reject 1 may expel role 3, but not role 2 or
            // role 1.
            return id < (otherMemberRole.id) && auth_member_reject == 1;
        }

		//自分のほうが上（数値的に）であるか
		public bool HasAuth_ChangeMemberAuth(GuildRoleData otherMemberRole)
		{
			return id < (otherMemberRole.id) && auth_appoint == 1;
		}

        //下げられるか
        public bool IsEnable_ChangeMemberLvDown(GuildRoleData otherMemberRole)
        {
            return !(otherMemberRole.id == 4); //もう一番下
        }
        //上げられるか
        public bool IsEnable_ChangeMemberLvUp(GuildRoleData otherMemberRole)
        {
            return !(otherMemberRole.id == 1); //もう一番上
        }
        #endregion
	}
}
