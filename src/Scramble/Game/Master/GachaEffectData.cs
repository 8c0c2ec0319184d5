/*
 * Holds the frame glow settings shown for a roll: the star count, the color and the highest rarity
 * of the roll. The fixed key "0" and GetData's read of index 0 treat the pool list as holding one
 * record.
 */
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class GachaEffectData : AbstractData
    {
        [SerializeField]public int       max_rarity;    //現在の最大レアリティ（1回のロール）
        [SerializeField]public int       star;          //フレームが光る星の数
        [SerializeField]public int       color;         //フレームの光の色

        public GachaEffectData()
        {
        }

        public override string PrimaryKey { get { return "0"; } }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }

        public static GachaEffectData GetData()
        {
            var pool = Scramble.Lib.Api.ServerDataPool.Instance;
            // Returns the first entry of the list, or null when that entry is not a
            // GachaEffectData.
            return pool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.GachaEffectData).GetAtIdx(0) as GachaEffectData;
        }

    }
} //Scram
