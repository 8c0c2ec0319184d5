/*
 * Describes one battle field as plain ints. Four home and four visitor fort positions are followed
 * by four tower groups, each with type, influence type, unit id and position. The nested enums
 * name the int codes these fields can hold, each numbered from 0 with NONE first. FortPosType and
 * TowerPosType run to 9, TowerTeam to 4, and TowerType to 9. GetMaster fetches a record by key
 * through the pool's BattleFieldList.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    /// <summary>バトル フィールドマスター</summary>
    [System.Serializable]
    public class BattleFieldData : AbstractData {
        #region 定義
        /// <summary>砦の座標</summary>
        public enum FortPosType {
            /// <summary>なし</summary>
            NONE,

            /// <summary>右前</summary>
            RIGHT_FRONT,
            /// <summary>右中</summary>
            RIGHT_MIDDLE,
            /// <summary>右後</summary>
            RIGHT_BACK,

            /// <summary>中前</summary>
            CENTER_FRONT,
            /// <summary>中中</summary>
            CENTER_MIDDLE,
            /// <summary>中後</summary>
            CENTER_BACK,

            /// <summary>左前</summary>
            LEFT_FRONT,
            /// <summary>左中</summary>
            LEFT_MIDDLE,
            /// <summary>左後</summary>
            LEFT_BACK,
        };

        /// <summary>拠点タワーの座標</summary>
        public enum TowerPosType {
            /// <summary>なし</summary>
            NONE,

            /// <summary>中央</summary>
            CENTER_CENTER,
            /// <summary>中央_自陣</summary>
            CENTER_HOME,
            /// <summary>中央_敵陣</summary>
            CENTER_VISITOR,

            /// <summary>右中央</summary>
            RIGHT_CENTER,
            /// <summary>右中央_自陣</summary>
            RIGHT_HOME,
            /// <summary>右中央_敵陣</summary>
            RIGHT_VISITOR,

            /// <summary>左中央</summary>
            LEFT_CENTER,
            /// <summary>左中央_自陣</summary>
            LEFT_HOME,
            /// <summary>左中央_敵陣</summary>
            LEFT_VISITOR,
        };

        /// <summary>拠点タワーのチーム</summary>
        public enum TowerTeam {
            /// <summary>なし</summary>
            NONE,
            /// <summary>自陣</summary>
            HOME,
            /// <summary>敵陣</summary>
            VISITOR,
            /// <summary>中立</summary>
            NEUTRAL,
            /// <summary>全敵</summary>
            ALL_ENEMY,
        };

        /// <summary>拠点タワーの種類</summary>
        public enum TowerType {
            /// <summary>なし</summary>
            NONE,
            /// <summary>マナタワー</summary>
            MANA_TOWER,
            /// <summary>シールドワー</summary>
            SHIELD_TOWER,
            /// <summary>アタックタワー</summary>
            ATTACK_TOWER,
            /// <summary>サーチタワー</summary>
            SEARCH_TOWER,
            /// <summary>リジェネタワー</summary>
            REGENE_TOWER,
            /// <summary>ブレイクタワー</summary>
            BREAK_TOWER,

            /// <summary>ディフェンスタワー</summary>
            DEFENCE_TOWER,
            /// <summary>隠密タワー</summary>
            HIDE_TOWER,
            /// <summary>召喚タワー</summary>
            SUMMON_TOWER,
        };
        #endregion 定義




        /// <summary>バトルフィールドID</summary>
        // 座標情報はVector3で扱うため、座標パラメータを追加しない。
        [UnityEngine.SerializeField]
        public int id;

        /// <summary>
        /// Read against FortPosType, 0 is NONE, 1 to 3 are the right-hand positions, 4 to 6 the
        /// center and 7 to 9 the left. So a stored 4 lines up with CENTER_FRONT.
        /// </summary>
        [UnityEngine.SerializeField]
        public int home_fort1_position_type;
        [UnityEngine.SerializeField]
        public int home_fort2_position_type;
        [UnityEngine.SerializeField]
        public int home_fort3_position_type;
        [UnityEngine.SerializeField]
        public int home_fort4_position_type;
        /// <summary>
        /// Uses the same numbering as the home fort fields: 0 lines up with NONE and 9 with
        /// LEFT_BACK.
        /// </summary>
        [UnityEngine.SerializeField]
        public int visitor_fort1_position_type;
        [UnityEngine.SerializeField]
        public int visitor_fort2_position_type;
        [UnityEngine.SerializeField]
        public int visitor_fort3_position_type;
        [UnityEngine.SerializeField]
        public int visitor_fort4_position_type;

        /// <summary>
        /// Each towerN group keeps its four values together, and towers 2 to 4 repeat this layout.
        /// A 0 in any of these ints lines up with NONE in the file's enums.
        /// </summary>
        [UnityEngine.SerializeField]
        public int tower1_type;
        [UnityEngine.SerializeField]
        public int tower1_influence_type;
        [UnityEngine.SerializeField]
        public int tower1_unit_id;
        [UnityEngine.SerializeField]
        public int tower1_position_type;

        [UnityEngine.SerializeField]
        public int tower2_type;
        [UnityEngine.SerializeField]
        public int tower2_influence_type;
        [UnityEngine.SerializeField]
        public int tower2_unit_id;
        [UnityEngine.SerializeField]
        public int tower2_position_type;

        [UnityEngine.SerializeField]
        public int tower3_type;
        [UnityEngine.SerializeField]
        public int tower3_influence_type;
        [UnityEngine.SerializeField]
        public int tower3_unit_id;
        [UnityEngine.SerializeField]
        public int tower3_position_type;

        [UnityEngine.SerializeField]
        public int tower4_type;
        [UnityEngine.SerializeField]
        public int tower4_influence_type;
        [UnityEngine.SerializeField]
        public int tower4_unit_id;
        [UnityEngine.SerializeField]
        public int tower4_position_type;


        /// <summary>
        /// The key is id as a decimal string, for example 7 gives "7".
        /// </summary>
        public override string PrimaryKey {
            get{
                return id.ToString();
            }
        }

        /// <summary>
        /// Unlike the string-keyed records, this compares ints, so the search object must be a
        /// boxed int. The string "7" would make the cast throw. Any option other than "id" returns
        /// false.
        /// </summary>
        public override bool IsMatch(string searchObject,object obj) {
            bool isMatching = false;    //該当パラメータがマッチしたか

            switch (searchObject){
                case "id":
                    isMatching = ((int)obj == this.id) ? true : false;
                    break;
            }
            return isMatching;
        }

        /// <summary>
        /// バトルフィールド取得
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public static BattleFieldData GetMaster(int primaryKey)
        {
			// The as cast gives null if the pool holds a different list type for this data type.
			// The next line would then throw NullReferenceException.
			BattleFieldList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleFieldData) as BattleFieldList;
			// The result is null when the search finds nothing or returns something other than a
			// BattleFieldData.
			BattleFieldData master = list.Search(primaryKey.ToString()) as BattleFieldData;
            return master;
        }
    }
}
