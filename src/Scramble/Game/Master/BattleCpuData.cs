/*
 * Pool record for a CPU opponent. PrimaryKey returns name, while IsMatch supports only the "id"
 * search key and returns false for any other key.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
    [Serializable]
    public class BattleCpuData : AbstractData
    {
        [SerializeField]public int id;						// CPUのユーザーID
		[SerializeField]public string name;					// 名前
		[SerializeField]public int user_level;				// 長押しステータスに表示されるレベル
		[SerializeField]public int ai_level;					// CPUの強さ
		[SerializeField]public int lord_id;					// ロードマスター id

        public override string PrimaryKey
        {
            get { return name; }
        }


        public override bool IsMatch(string searchObject, object obj)
        {
            bool ret = false;

            switch (searchObject)
            {
                case "id":
                    // obj is unboxed to int, so a boxed long or other type throws
                    // InvalidCastException rather than returning false.
                    ret = ((int)obj == id) ? true : false;
                    break;


                //DataBase検索時に条件に使われる引数
                default:
                    break;
            }


            return ret;
        }

    }
}
