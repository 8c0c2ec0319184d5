/*
 * Holds one banner record and lets a list search it by id or by where it may be shown. Four
 * private slot numbers give the places the record can appear. GetDisplayIdList turns the slots
 * into a list of eDiplayId values, and CheckDisplayId tests that list for a target. IsMatch sends
 * the "id" search option to a string comparison with PrimaryKey and the "display_id" option to
 * CheckDisplayId; any other option does not match.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.Master {
    [System.Serializable]
    public class BannerData : AbstractData {
        /// <summary>
        /// ID
        /// </summary>
        [UnityEngine.SerializeField]
        public int id;
        /// <summary>
        /// 表示場所ID１
        /// </summary>
        [UnityEngine.SerializeField]
        private int display_id1;
        /// <summary>
        /// 表示場所ID２
        /// </summary>
        [UnityEngine.SerializeField]
        private int display_id2;
        /// <summary>
        /// 表示場所ID３
        /// </summary>
        [UnityEngine.SerializeField]
        private int display_id3;
        /// <summary>
        /// 表示場所ID４
        /// </summary>
        [UnityEngine.SerializeField]
        private int display_id4;
        /// <summary>
        /// おススメバナーかどうか
        /// </summary>
        public bool is_recommend;
        /// <summary>
        /// 優先度
        /// </summary>
        [UnityEngine.SerializeField]
        public int priority;
        /// <summary>
        /// 画像パス
        /// </summary>
        [UnityEngine.SerializeField]
        public string image_url;
        /// <summary>
        /// おススメ用画像URL
        /// </summary>
        [UnityEngine.SerializeField]
        public string recommend_image_url;
        /// <summary>
        /// Open機能
        /// </summary>
        public string link_function;
        /// <summary>
        /// Openパラメーター名
        /// </summary>
        public string parameter_name;
        /// <summary>
        /// Openパラメーター値
        /// </summary>
        public string parameter_value;
        /// <summary>
        /// 公開開始日
        /// </summary>
        [UnityEngine.SerializeField]
        public System.DateTime opened_at;
        /// <summary>
        /// 公開終了日
        /// </summary>
        [UnityEngine.SerializeField]
        public System.DateTime closed_at;
        /// <summary>
        /// 表示テキスト
        /// </summary>
        [UnityEngine.SerializeField]
        public string display_text;

        /// <summary>
        /// Members are numbered explicitly as 0, 1, 3 and 99, so a slot value with no named member,
        /// such as 2, still casts and compares by its number.
        /// </summary>
        [System.Serializable]
        public enum eDiplayId {
            NONE = 0,
            HOME = 1,
            BATTLE_TOP = 3,
            All = 99,
        }
        /// <summary>
        /// The key is id written as a decimal string, so id 12 gives "12".
        /// </summary>
        public override string PrimaryKey {
            get {return id.ToString();}
        }

        /// <summary>
        /// For "id" the search object must be a string, because the cast to string throws
        /// InvalidCastException for a boxed int. For "display_id" it must unbox to eDiplayId.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            switch (searchObject)
            {
            case "id":
                return ((string)obj == this.PrimaryKey);
            case "display_id":
                return this.CheckDisplayId((eDiplayId)obj);
            default:
                return false;
            }
        }

        /// <summary>
        /// Builds a new slot list on each call and scans it, returning true when any slot equals
        /// target. All (99) gets no special handling and matches only a slot that actually holds
        /// 99.
        /// </summary>
        public bool CheckDisplayId(eDiplayId target) {
            List<eDiplayId> pathList = this.GetDisplayIdList();
            foreach (eDiplayId path in pathList) {
                if (target == path) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Slots are read in order 1 to 4, and a slot that is zero or negative is skipped. For
        /// example, slots (1, 0, 3, 0) give [HOME, BATTLE_TOP], and all-zero slots give an empty
        /// list.
        /// </summary>
        public List<eDiplayId> GetDisplayIdList()
        {
            List<eDiplayId> pathList = new List<eDiplayId>();
            
            if(display_id1 > 0) { pathList.Add((eDiplayId)display_id1); }
            if(display_id2 > 0) { pathList.Add((eDiplayId)display_id2); }
            if(display_id3 > 0) { pathList.Add((eDiplayId)display_id3); }
            if(display_id4 > 0) { pathList.Add((eDiplayId)display_id4); }

            return pathList;
        }
    }
}
