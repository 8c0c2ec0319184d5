/*
 * Describes one purchasable option within a gacha, as serialized server data: its cost and
 * currency, its total and daily pull limits and its time window. currency_type is stored as a raw
 * int and read through eCurrencyType. isFinished and isLimit work out availability from timestamps
 * and counters with RealTimeManager. GachaMasterData holds an array of these options and filters
 * its gachas on isLimit.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    //ガチャ詳細
    [System.Serializable]
    public class GachaDetailData : AbstractData
    {
        /// <summary>
        /// Free through EventPoint take 0 to 4 in sequence, while Item, PayStone and FreeStone have
        /// explicit values, so ints such as 5 or 23 have no name here.
        /// </summary>
        public enum eCurrencyType
        {
            Free = 0,
            Stone,
            Gold,
            Ether,
            EventPoint,
            Item = 22,
            PayStone = 24,
            FreeStone = 25,
        }

        [SerializeField]public int      id;                             //ガチャ詳細ID
        [SerializeField]public string   name;                           //ガチャ名
        [SerializeField]public int      button_num;                     //projectsによって使い分けるボタン番号
        [SerializeField]public int      priority;                       //優先度
        [SerializeField]public int      currency_type;                  //通貨タイプ
        [SerializeField]public int      currency_item_id;               //使用したアイテムID
        [SerializeField]public int      monthly_pass_id;                //パスID
        [SerializeField]public int      cost;                           //使用コスト
        [SerializeField]public int      card_count;                     //召喚石の数
        [SerializeField]public int      roll_count;                     //回した回数
        [SerializeField]public int      limit_count;                    //限定カウント
        [SerializeField]public int      daily_limit_count;              //デイリー限定カウント
        [SerializeField]public int      remaining_count;                //限定カウント
        [SerializeField]public int      daily_remaining_count;          //デイリー限定カウント 
        [SerializeField]public bool     is_button_hide;                 //ボタン表示するかどうか
        [SerializeField]public ulong    next_daily_limit_reset_at;      //デイリー限定カウントリセット日時
        [SerializeField]public string   button_image_path;              //ボタン用のimageパス
        [SerializeField]public ulong    started_at;                      //開始時間 
        [SerializeField]public ulong    finished_at;                     //終了時間

        /// <summary>
        /// The cast does not check the value, so an int with no name in eCurrencyType still
        /// converts to an unnamed enum value.
        /// </summary>
        public eCurrencyType currency_type_enum { get { return (eCurrencyType)currency_type; } }
        public bool isFinished
        {
            get
            {
                // A finished_at of 0 means there is no end time, so the option is never finished.
                if (finished_at == (ulong)0) return false;
                TimeSpan span = RealTimeManager.LeftTimeSpan(finished_at);
                // The option counts as finished once the remaining span is zero or negative. A
                // positive span keeps it open.
                return (0.0 < span.TotalSeconds) ? false : true;
            }
        }

        public bool isLimit
        {
            get
            {
                // The total limit takes priority: when limit_count is positive, the daily counters
                // are never examined.
                if (0 < limit_count)
                {
                    return remaining_count == 0;
                }
                else if (0 < daily_limit_count)
                {
                    if(next_daily_limit_reset_at != 0){
                        // If a reset time is set and LeftTimeString returns an empty string for
                        // it, the option counts as not limited, even when daily_remaining_count is
                        // 0.
                        var leftTime = RealTimeManager.LeftTimeString(next_daily_limit_reset_at, false);
                        if(leftTime == string.Empty ){
                            return false;
                        }
                    }
                    
                    // In every other case, the daily limit is reached exactly when
                    // daily_remaining_count equals 0.
                    return daily_remaining_count == 0;
                }
                // When neither limit count is positive, the option is never limited.
                return false;
            }
        }
        public override string PrimaryKey { get { return id.ToString(); } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
} //Scram
