/*
 * Holds the server's record of overflowing souls per rarity and of the total ether exchanged, read
 * as the first entry of its server data pool list.
 */
using System;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class SoulOverflowData : AbstractData
    {
        [System.Serializable]
        public class SoulsData
		{
            public int rarity;
            public int quantity;
        }

        public SoulsData[] souls;
        public int total_exchanged_ether;

        #region AbstractData
        /// <summary>
        /// A constant key makes the record act as a single entry.
        /// </summary>
        public override string PrimaryKey { get { return "0"; } }

        /// <summary>
        /// Every search matches this record.
        /// </summary>
        public override bool IsMatch( string searchObject, object obj )
        {
            return true;
        }
        #endregion


        public bool isExchange { get { return (this.total_exchanged_ether > 0); } }


        /// <summary>
        /// Uses rarity minus one as the index. Rarities without an entry stay 0, and a repeated
        /// rarity keeps its last quantity: one entry with rarity 3 and quantity 7 gives [0, 0, 7,
        /// 0]. A rarity outside 1 to 4 throws IndexOutOfRangeException.
        /// </summary>
        public int[] GetOverflowSoulsNum()
        {
            int[] overflowSoulsNum = new int[4];

            if (this.souls != null)
            {
                for (int i = 0; i < this.souls.Length; ++i)
                {
                    overflowSoulsNum[this.souls[i].rarity - 1] = this.souls[i].quantity;
                }
            }
            
            return overflowSoulsNum;
        }


        /// <summary>
        /// データ取得(仮)
        /// </summary>
        public static SoulOverflowData GetData()
        {
            var instance = ServerDataPool.Instance;
            // The as cast yields null when the first entry is not this type.
            SoulOverflowData result = instance.GetList(ServerDataPool.eDataType.SoulOverflowData).GetAtIdx(0) as SoulOverflowData;
            return result;
        }
    }
}
