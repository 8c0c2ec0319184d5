/*
 * Describes one gacha, with its banners, open window, pickup cards and rank requirement, and with
 * its purchasable options in card_gacha_details. Static helpers read the GachaData list from
 * ServerDataPool. GetDataAll drops a gacha when none of its options pass the availability filter.
 * The id lookups find a gacha by id and then scan its options. is_open_with_battle_rank compares
 * the required rank with the user's highest arena rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaMasterData : AbstractData
    {
        [SerializeField]public int              id;                  // ガチャマスタID
        [SerializeField]public string               name;                // ガチャ名
        [SerializeField]public int                  gacha_type;
        [SerializeField]public int                  event_id;
        [SerializeField]public int                  display_type;
        [SerializeField]public int                  priority;
        [SerializeField]public string[]             banner_image_url;
        [SerializeField]public string[]             banner_webview_url;
        [SerializeField]public string               button_image_url;
        [SerializeField]public long                 opened_at;           //ガチャ開始時間
        [SerializeField]public long                 closed_at;           //ガチャ終了時間
        [SerializeField]public string               text;                //ガチャの条件説明
        [SerializeField]public string               text_color;          //ガチャの条件説明color
        [SerializeField]public int[]                pickup_card_ids;     //ピックアップ対象カードID群
        [SerializeField]public int                  open_battle_rank;    //オープンランク
        [SerializeField]public bool                 is_open;
        [SerializeField]public string               webview_url;
        [SerializeField]public GachaDetailData[]    card_gacha_details;  //ガチャ詳細

        public bool is_open_with_battle_rank
        {
            get
            {
                var userData = UserData.GetData();
                var max_arena_rank = userData.max_arena_rank;
                // The comparison is inclusive: with open_battle_rank 10 and max_arena_rank 10, the
                // gacha is open.
                return (open_battle_rank <= max_arena_rank);
            }
        }

        public static GachaMasterData[] GetDataAll()
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            var list = pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaData);
            var ret = list.GetDataAll<GachaMasterData>();

            // A null or empty list is returned unchanged, and filtering only runs otherwise.
            if(ret != null && ret.Length != 0){
                List<GachaMasterData> filterGachaData = new List<GachaMasterData>();
                foreach(var gachaData in ret){
                    // Counts the options that are either not limited or have a daily reset time
                    // set, and keeps the gacha when the count is at least one. For example, a
                    // gacha whose two options both have limit_count 3, remaining_count 0 and no
                    // reset time is dropped.
                    int incHitCount = gachaData.card_gacha_details.Where(item => 
                    {
                        return (!item.isLimit || (item.next_daily_limit_reset_at != 0));
                    }).Count();
                    if(incHitCount > 0){
                        filterGachaData.Add(gachaData);
                    }
                }
                ret = filterGachaData.ToArray();
            }
            return ret;
        }

        public static GachaMasterData GetWithId(int id)
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            return pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaData).Search(id.ToString()) as GachaMasterData;
        }

        public static GachaDetailData GetDetailWithId(int id, int detailId)
        {
            var datas = GetWithId(id);
            // The gacha id must exist in the pool, because the result of GetWithId is dereferenced
            // directly. When no option has detailId, FirstOrDefault returns null.
            var hit = datas.card_gacha_details.FirstOrDefault(item => item.id == detailId);
            return hit;
        }

        public static GachaDetailData GetDetailWithTicketId(int id, int ticketId)
        {
            var datas = GetWithId(id);
            // Returns the first option paid with this ticket item, and later matches are ignored.
            var hit =  datas.card_gacha_details.FirstOrDefault(item => item.currency_item_id == ticketId);
            return hit;
        }
        public override string PrimaryKey { get { return id.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
