/*
 * Holds the single first-clear reward record, with experience and treasure box entries, read from
 * index 0 of its pool list.
 */
namespace Scramble.Game.Master
{
    using System;
    using UnityEngine;
    using Scramble.Lib.Api;

    [Serializable]
    public class FirstRewardData : AbstractData
    {
        [SerializeField]
        public int exp;
        [SerializeField]
        public TreasureBoxData[] rewards;

        public static FirstRewardData GetData()
        {
            var pool = ServerDataPool.Instance;
            var data = pool.GetList(ServerDataPool.eDataType.FirstRewardData).GetAtIdx(0) as FirstRewardData;
            return data;
        }

        public override string PrimaryKey
        {
            get
            {
                // A constant key, because only one record is kept; IsMatch likewise accepts any
                // search.
                return "0";
            }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
