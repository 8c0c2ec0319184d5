/*
 * Carries a guild screen refresh from the server: the guild, its members, board chat entries and
 * card donation requests. PrimaryKey is the constant "0" and IsMatch returns true for any input,
 * so instances are not told apart by key.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ギルド情報
    /// ギルドサーバの画面情報反映用のデータ
    /// </summary>
    [Serializable]
    public class GuildUpdateData : AbstractData
    {
        [SerializeField]
        public GuildBase guild;

        [SerializeField]
        public GuildMember[] guild_members;

        [SerializeField]
        public GuildBoard[] guild_chats;

        [SerializeField]
        public GuildDonateData[] guild_card_requests;



        public override string PrimaryKey
        {
            get
            {
                return "0";
            }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
