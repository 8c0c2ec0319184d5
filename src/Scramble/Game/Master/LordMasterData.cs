/*
 * Holds one row of the lord master table as a Unity-serializable record. It stores ids, display
 * text, asset and prefab names, a long run of voice asset names for battle and chat events, and
 * unlock requirements. PrimaryKey is the id as decimal text, and IsMatch answers only the "id"
 * option by comparing against that text. The static helpers read the shared ServerDataPool's
 * LordMasterData list: one fetches a single lord by id and falls back to the list's first entry,
 * the other returns every lord as a typed array.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;


namespace Scramble.Game.Master
{
    [Serializable]
    public class LordMasterData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get
            {
                // Decimal text of id, so id 12 gives "12"; IsMatch and GetMaster both compare
                // against this form.
                return id.ToString();
            }
        }

        /// <summary>
        /// Source of PrimaryKey, so changing it changes how every lookup by key finds this row.
        /// </summary>
        [SerializeField]
        public int id;                              // ユニークID
        [SerializeField]
        public string model_asset;                  // モデル名アセットID
        [SerializeField]
        public string name;                         // 名前
        [SerializeField]
        public string description;                  // 説明文
        [SerializeField]
        public string unlock_condition;             // アンロック条件
        [SerializeField]
        public string prefab_name;                  // プレハブ名
        [SerializeField]
        public int sex ;                            // 性別
        [SerializeField]
        public int ultimate_spell_id;               // 極限術ID
        [SerializeField]
        public string lord_spell_asset;             // 極限術アセット名
        [SerializeField]
        public string illustrator_name;             // イラストレーター名
        [SerializeField]
        public string character_voice_name;         // キャラクター声優名
        /// <summary>
        /// The numbered voice fields are independent strings; nothing in this class picks among
        /// them or requires them to be non-empty.
        /// </summary>
        [SerializeField]
        public string battle_start_voice_1;         // 戦場移動時ボイス1
        [SerializeField]
        public string battle_start_voice_2;         // 戦場移動時ボイス2
        [SerializeField]
        public string battle_start_voice_3;         // 戦場移動時ボイス3
        [SerializeField]
        public string battle_start_voice_4;         // 戦場移動時ボイス4
        [SerializeField]
        public string battle_start_voice_5;         // 戦場移動時ボイス5
        [SerializeField]
        public string battle_start_voice_6;         // 戦場移動時ボイス6
        [SerializeField]
        public string battle_start_voice_7;         // 戦場移動時ボイス7
        [SerializeField]
        public string battle_win_voice_1;           // 勝利時ボイス1
        [SerializeField]
        public string battle_win_voice_2;           // 勝利時ボイス2
        [SerializeField]
        public string battle_lose_voice_1;          // 敗北ボイス1
        [SerializeField]
        public string battle_lose_voice_2;          // 敗北ボイス2
        [SerializeField]
        public string battle_retire_voice_1;        // 撤退ボイス1
        [SerializeField]
        public string battle_retire_voice_2;        // 撤退ボイス2
        [SerializeField]
        public string battle_draw_voice_1;          // 引き分けボイス1
        [SerializeField]
        public string battle_draw_voice_2;          // 引き分けボイス2
        [SerializeField]
        public string camp_break_voice_1;           // 拠点被破壊時ボイス1
        [SerializeField]
        public string camp_break_voice_2;           // 拠点被破壊時ボイス2
        [SerializeField]
        public string fort_break_voice_1;           // 本陣破壊時ボイス1
        [SerializeField]
        public string fort_break_voice_2;           // 本陣破壊時ボイス2
        [SerializeField]
        public string lord_spell_recast_voice_1;        // 極限術リキャストボイス1
        [SerializeField]
        public string lord_spell_recast_voice_2;        // 極限術リキャストボイス2
        [SerializeField]
        public string lord_spell_voice_1;           // 極限術使用時ボイス1
        [SerializeField]
        public string lord_spell_voice_2;           // 極限術使用時ボイス2
        [SerializeField]
        public string lord_spell_voice_3;           // 極限術使用時ボイス3
        [SerializeField]
        public string yorosiku_voice_1;             // よろしく時ボイス1
        [SerializeField]
        public string yorosiku_voice_2;             // よろしく時ボイス2
        [SerializeField]
        public string thank_you_voice_1;            // ありがとう時ボイス1
        [SerializeField]
        public string thank_you_voice_2;            // ありがとう時ボイス2
        [SerializeField]
        public string yaruna_voice_1;               // あらま(よっしゃ!)時ボイス1
        [SerializeField]
        public string yaruna_voice_2;               // あらま(よっしゃ!)時ボイス2
        [SerializeField]
        public string happy_voice_1;                // おうれしや時ボイス1
        [SerializeField]
        public string happy_voice_2;                // おうれしや時ボイス2
        [SerializeField]
        public string angry_voice_1;                // おぬしやるのぉ(怒)時ボイス1
        [SerializeField]
        public string angry_voice_2;                // おぬしやるのぉ(怒)時ボイス2
        [SerializeField]
        public string sad_voice_1;                  // ごめん(ほなな)時ボイス1
        [SerializeField]
        public string sad_voice_2;                  // ごめん(ほなな)時ボイス2
        /// <summary>
        /// The unlock requirements are only stored here; no method of this class checks them.
        /// </summary>
        [SerializeField]
        public int open_max_arena_rank;             // 開放に必要なグランドランク
        [SerializeField]
        public int open_previous_quest_id;          // 開放に必要なストーリーを開放するために必要なクエストのID
        [SerializeField]
        public long released_at;                    // リリース日

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Only "id" is searchable; any other option name, including null, falls through to
            // false. obj must be a string or null. Another boxed type such as an int throws
            // InvalidCastException, and null never equals the key text.
            switch (searchObject)
            {
                case "id":
                    {
                        return (string)obj == PrimaryKey;
                    }
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// マスターの取得
        /// </summary>
        /// <param name="primaryKey">プライマリーキー</param>
        /// <returns>領主マスターデータ</returns>
        public static LordMasterData GetMaster(int primaryKey)
        {
            LordMasterData ret = null;

            // Looks the lord up through the list's single-argument Search using the id as decimal
            // text. The as cast yields null when nothing is found or the result is another type.
            ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(primaryKey.ToString()) as LordMasterData;

            // On a miss, the list's entry at index 0 is returned instead of null, so callers
            // cannot tell a fallback from a real hit.
            if (ret == null)
                return ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).GetAtIdx(0) as LordMasterData;

            return ret;
        }
        
        /// <summary>
        /// 領主マスターデータを全取得し配列データで戻す
        /// </summary>
        /// <returns></returns>
        public static LordMasterData[] GetPlayerLordDatas()
        {
            // 領主マスターから全取得
            var datas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).GetDataAll<LordMasterData>();

            // The array comes straight from the list's GetDataAll, in whatever order it yields.
            return datas;
        }
    }
}
