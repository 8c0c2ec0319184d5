/*
 * Data records for guild card donation requests, the result of one donation, and the current
 * user's own donation counters. GuildBase.UpdateMyGuildAllInfo stores request arrays and a
 * UserDonateData in the server data pool, and GuildBase.GetMyDonateInfo reads the latter back from
 * index 0 of the UserDonateInfo list.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [Serializable]
    public class GuildDonateData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int chat_id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int allowd_donation_amount;
        [SerializeField]
        public int request_amount;
        [SerializeField]
        public int donation_amount;
        [SerializeField]
        public int medal_quantity;
        [SerializeField]
        public GuildDonateMemberInfo[] donateMemberInfos;
        [SerializeField]
        public UserMaterialData user_material;
        [SerializeField]
        public UserCardData user_card;
        [SerializeField]
        public long expire_at;

        /// <summary>
        /// The key is id as a decimal string, so id 15 gives "15"; concatenating with string.Empty
        /// gives the same text as id.ToString().
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return string.Empty + id;
            }
        }

        /// <summary>
        /// Reports a match for every search key and value, whatever they are.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }

    /// <summary>
    /// The outcome of one donation, carrying the donor's updated daily and weekly totals;
    /// GuildBase.GuildDonateResultData reads it from index 0 of the ChatMyCardDonateData list.
    /// </summary>
    [Serializable]
    public class GuildDonateResultData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int guild_card_request_id;
        [SerializeField]
        public int guild_member_id;
        [SerializeField]
        public int amount;
        [SerializeField]
        public int donation_amount_today;
        [SerializeField]
        public int donation_amount_weekly;
        [SerializeField]
        public UserMaterialData user_material;

        public override string PrimaryKey
        {
            get
            {
                return string.Empty + id;
            }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }

    /// <summary>
    /// Nested entry inside GuildDonateData. It does not derive from AbstractData, so it has no key
    /// or match logic of its own.
    /// </summary>
    [Serializable]
    public class GuildDonateMemberInfo
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int donate_user_id;
        [SerializeField]
        public int donate_card_id;
        [SerializeField]
        public int donate_count;
    }

    [Serializable]
    public class UserDonateData : AbstractData
    {
        [SerializeField]
        public int donate_count_today;
        [SerializeField]
        public long last_card_request;
        [SerializeField]
        public long next_card_request;

        /// <summary>
        /// The daily donation cap is looked up by the current user's arena_rank in
        /// CardDonationMasterData, reading entry 0 of the UserData list through
        /// GuildBase.GetMyUserData. When no master row exists for that rank, the fixed value 20 is
        /// returned.
        /// </summary>
        static public int Donate_Max_Count_Oneday
        {
            get
            {
                int _rank = GuildBase.GetMyUserData().arena_rank;
                CardDonationMasterData _data = CardDonationMasterData.GetCardDonationMasterData(_rank);
                if ( _data != null )
                {
                    return _data.donation_daily_max_count;
                }
                return 20;  //  定数つまり固定値.
            }            
        }

        /// <summary>
        /// Constant key "0", whatever the counter fields hold.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return "0";
            }
        }

        /// <summary>
        /// Reports a match for every search key and value.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }


}
