/*
 * Holds the player's gold count, a limit-over flag and a gold bonus figure as one serialized
 * record, keyed by its pool Index.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GoldBonusesData : AbstractData
    {
        [SerializeField]public int  gold_count;       // ゴールド保有枚数
        [SerializeField]public bool is_limit_over;    // リミット超過フラグ
        [SerializeField]public int gold_bonus_count;  // ゴールドボーナス率

        public GoldBonusesData()
        {}

        public override string PrimaryKey{get{ return Index.ToString(); }}
        public override bool IsMatch(string searchObject, object obj){ return true; }

    }
}
