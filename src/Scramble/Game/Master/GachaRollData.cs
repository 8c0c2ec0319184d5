/*
 * Holds one roll's result cards and a flag for results that the server masks. Static helpers take
 * every GachaRollData entry in the pool and flatten the results into card lists. GetExtraData
 * instead reads the separate GachaExtraData list as TreasureBoxData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaRollData : AbstractData
    {
        [SerializeField]public GachaCardData[]    result;    //ロール結果
        [SerializeField]public bool               is_hide;   //サーバー側で情報をマスクする場合

        public GachaRollData()
        {
        }

        /// <summary>
        /// Lists the ids in the same order as result, and keeps duplicates.
        /// </summary>
        public int[] cardIds
        {
            get
            {
                var idlist = new List<int>();
                foreach (GachaCardData card in result)
                {
                    idlist.Add(card.master_id);
                }
                return idlist.ToArray();
            }
        }

        public static GachaRollData[] GetDataAll()
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            var list = pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaRollData);
            var ret = list.GetDataAll<GachaRollData>();
            return ret;
        }


        public static GachaCardData[] GetAllCardData()
        {
            // Joins the results of each roll in pool order without merging duplicates, which is
            // what GachaCardData.SammaryData does. GetDataAll must return an array here, since the
            // loop does not check for null.
            var rollDatas = GetDataAll();
            var list = new List<GachaCardData>();
            foreach (GachaRollData roll_data in rollDatas)
            {
                list.AddRange(roll_data.result);
            }

            return list.ToArray();
        }

        public static GachaCardData[] GetCardDataWithMasterId(int masterId)
        {
            var rollDatas = GetDataAll();
            List<GachaCardData> list = new List<GachaCardData>();
            foreach (GachaRollData roll_data in rollDatas)
            {
                foreach (GachaCardData cardData in roll_data.result)
                {
                    // Collects every card with this id across all rolls, so one card rolled three
                    // times gives three entries.
                    if (cardData.master_id == masterId)
                        list.Add(cardData);
                }
                
            }

            return list.ToArray();
        }

        public static TreasureBoxData[] GetExtraData()
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            // This list is a different pool data type from the roll results, and it is typed as
            // TreasureBoxData.
            var datas = pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaExtraData).GetDataAll<TreasureBoxData>();
            return datas;
        }

        public override string PrimaryKey { get { return Index.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
