/*
 * Holds one card from a gacha roll result, as serialized server data. A nested record stores what
 * owning the card yielded: gold, soul and whether the limit break reached its maximum. Reading
 * cardMasterData looks up the card's master record by master_id in the shared ServerDataPool.
 * SammaryData collapses an array of results into one entry per master_id and counts the copies in
 * quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaCardData : AbstractData
    {
        [System.Serializable]
        public class CardOverLapResult
        {
            [SerializeField] public int gold;                //獲得ゴールド
            [SerializeField] public int soul;                //獲得ソウル
            [SerializeField] public bool is_limit_break_max; //上限解放したか
        }

        [SerializeField]public int                 type;              //召喚石タイプ
        [SerializeField]public int                 master_id;         //召喚石master_id
        [SerializeField]public int                 quantity;          //数量
        [SerializeField]public int                 parameter1;
        [SerializeField]public int                 parameter2;
        [SerializeField]public int                 parameter3;
        [SerializeField]public bool                is_gift;           //ソウル獲得
        [SerializeField]public int                 effect_type;       //演出分岐
        [SerializeField]public bool                is_new;            //New表示
        [SerializeField]public int                 rarity;            //レアリティ
        [SerializeField]public int                 title_id;          //タイトルID
        [SerializeField]public int                 icon_id;           //アイコンID
        [SerializeField]public CardOverLapResult   card_overlap_result;  //所持した時の結果
        [SerializeField]public int                 index;            //簡易ソート用
        [SerializeField]public bool                is_same;           //前と同じか
        [SerializeField]public int                 now_limit_exp;     //最大経験値  
        [SerializeField]public int                 prev_limit_exp;    //最大経験値  

        public GachaCardData()
        {
        }

        /// <summary>
        /// The value is not cached, so every read searches the CardMasterData list by master_id's
        /// string form. The "as" cast yields null when the found object is not a CardMasterData.
        /// </summary>
        public CardMasterData cardMasterData
        {
            get
            {
                var pool = Scramble.Lib.Api.ServerDataPool.Instance;
                return pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.CardMasterData).Search(master_id.ToString()) as CardMasterData;
            }
        }

        //カードデータをまとめてデータの整合性を図る
        public static GachaCardData[] SammaryData(GachaCardData[] datas)
        {
            //同じIDのカードのレコードをまとめて数を調整する。
            List<GachaCardData> datalist = new List<GachaCardData>();
            for (int i = 0; i < datas.Length; i++)
            {
                // Each input element is checked against the entries already kept, so the work
                // grows with the square of the input length. For example, ids [5, 7, 5] give two
                // entries: id 5 with quantity 2 and id 7 with quantity 1.
                GachaCardData[] findIdDatas = datalist.Where(item => item.master_id == datas[i].master_id).ToArray();
                if (findIdDatas == null || findIdDatas.Length == 0)
                {
                    // The first occurrence overwrites whatever quantity it arrived with by 1. The
                    // input element itself is kept and changed, not a copy of it.
                    datas[i].quantity = 1;
                    datalist.Add(datas[i]);
                }
                else
                {
                    // A later duplicate only raises the first kept entry's quantity, so its own
                    // fields, such as is_new or card_overlap_result, are not in the result.
                    findIdDatas[0].quantity += 1;
                }
            }

            return datalist.ToArray();
        }

        /// <summary>
        /// The key comes from the inherited Index, not master_id, so several results for the same
        /// card have different keys.
        /// </summary>
        public override string PrimaryKey { get { return Index.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
