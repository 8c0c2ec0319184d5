/*
 * Describes a gacha ticket item: how many are held, a web view link, and the gachas and gacha
 * options it can be spent on. The two properties resolve each card_gachas id through
 * GachaMasterData.GetWithId on every read. The static helpers search the GachaTicketData pool
 * list, whose key is item_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaTicketData : AbstractData
    {
        [SerializeField]public int                 item_id;               //チケットID
        [SerializeField]public int                 quantity;              //数量
        [SerializeField]public string              webview_url;           //チケットWebView
        
        [SerializeField] public int[] card_gachas;
        [SerializeField] public int[] card_gacha_details;

        public GachaTicketData()
        {
        }

        public GachaMasterData[] card_gacha_datas
        {
            get
            {
                // Gives one entry per id, in the same order. An entry is null wherever the lookup
                // finds no GachaMasterData.
                var list = new List<GachaMasterData>();
                foreach (int id in card_gachas)
                {
                    list.Add(GachaMasterData.GetWithId(id));
                }
                return list.ToArray();
            }
        }

        public bool is_event
        {
            get
            {
                // Returns true at the first linked gacha with a nonzero event_id. Every id must
                // resolve, because event_id is read without a null check.
                foreach (int id in card_gachas)
                {
                    var gachaData = GachaMasterData.GetWithId(id);
                    if (0 != gachaData.event_id)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static GachaTicketData[] GetDataAll()
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            var datas = pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaTicketData).GetDataAll<GachaTicketData>();
            return datas;
        }

        public static GachaTicketData GetWithItemId(int itemId)
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            // Searching by item id works because PrimaryKey returns item_id.
            return pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaTicketData).Search(itemId.ToString()) as GachaTicketData;
        }

        public static GachaTicketData[] GetAllWithGachaId(int gachaId)
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            var tickets = pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaTicketData).GetDataAll<GachaTicketData>();
            // Returns null when the pool holds no tickets at all, but an empty array when tickets
            // exist and none match.
            if (tickets == null || tickets.Length == 0) return null;
            List<GachaTicketData> list = new List<GachaTicketData>();
            foreach (GachaTicketData ticket in tickets)
            {
                foreach (var ticketGachaIds in ticket.card_gachas)
                {
                    // A ticket that lists the same gacha id twice is added twice.
                    if (ticketGachaIds == gachaId)
                    {
                        list.Add(ticket);
                    }
                }
            }
            return list.ToArray();
        }
        public override string PrimaryKey { get { return item_id.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
