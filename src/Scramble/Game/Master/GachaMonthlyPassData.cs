/*
 * Holds a monthly pass record: its expiry, its remaining count, a flag for today's availability,
 * and the gachas and gacha options it applies to. Static helpers read the GachaMonthlyPassData
 * list from ServerDataPool.
 */
using System;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaMonthlyPassData : AbstractData
    {
        [SerializeField] public int monthly_pass_id;
        [SerializeField] public int pass_expire_date;
        [SerializeField] public int ramain_count;
        [SerializeField] public int[] card_gachas;
        [SerializeField] public int[] card_gacha_details;
        [SerializeField] public bool is_today_available;
        
        
        public GachaMonthlyPassData()
        {
        }

        public static GachaMonthlyPassData[] GetDataAll()
        {
            var pool = ServerDataPool.Instance;
            var datas = pool.GetList(ServerDataPool.eDataType.GachaMonthlyPassData).GetDataAll<GachaMonthlyPassData>();
            return datas;
        }

        /// <summary>
        /// Returns the first pass that lists both ids. It returns null when the list is null or
        /// empty, or when no pass matches.
        /// </summary>
        public static GachaMonthlyPassData GetAllWithId(int gachaId, int detailId)
        {
            var pool = ServerDataPool.Instance;
            var datas = pool.GetList(ServerDataPool.eDataType.GachaMonthlyPassData).GetDataAll<GachaMonthlyPassData>();
            if (datas == null || datas.Length == 0) return null;
            foreach (var passData in datas)
            {
                // The two arrays are checked separately. A pass matches when it lists the gacha id
                // and the detail id anywhere, not at the same position.
                if (passData.card_gachas.Contains<int>(gachaId) &&
                    passData.card_gacha_details.Contains<int>(detailId))
                {
                    return passData;
                }
            }

            return null;
        }

        public override string PrimaryKey { get { return monthly_pass_id.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
