/*
 * After a leave call, the response's user record replaces the pooled UserData, and all of the
 * player's own guild info is cleared. This happens only when the returned user is present and
 * IsJoinedGuild reports false. Otherwise the pool and the guild info are left as they were.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルドをやめるAPIのレスポンス
    /// </summary>
    [System.Serializable]
    public class GuildLeaveResponse : AbstractApiResponse
    {
        //ユーザーデータ（自分の）
        [SerializeField]
        public UserData user = null;

        /// <summary>
        /// ギルドをやめるAPIのレスポンス
        /// </summary>
        public GuildLeaveResponse() { }

        /// <summary>
        /// praramを流し込んだ後に
        /// 必要な動き
        /// </summary>
        public override void Execute()
        {
            //サーバーから受け取ったデータ領域のクリア
            if (user != null && !user.IsJoinedGuild())
            {
                // Clear runs before AddData, so the UserData slot holds only the user from this
                // response.
                ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserData);
                ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, user);
                // The guild info is wiped only after the user record shows no guild, so the two
                // stay consistent.
                GuildBase.ClearMyGuildAllInfo(false);
            }
			else
			{
			}

        }
    }


}
