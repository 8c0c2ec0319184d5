/*
 * Holds one owned skin record and also keeps a shared, static set of skin ids marked as newly
 * added. The set is read lazily, once per process, from SettingOnStrage under one key as a
 * comma-separated string. Accessors that read or add to the set trigger that load first, so stored
 * entries are merged in before use. Adding changes memory only and removing writes back at once,
 * so SaveStrageAddingSkin must be called to persist additions.
 */
using Scramble.Game.LocalSetting;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Master
{
    /// <summary>
    /// ユーザーの所持スキンマスターデータ
    /// </summary>
    [Serializable]
    public class UserSkinData : AbstractData
    {
        /// <summary>
        /// ID
        /// </summary>
        [SerializeField]
        public int id;

        /// <summary>
        /// ユーザーID
        /// </summary>
        [SerializeField]
        public int user_id;
        
        /// <summary>
        /// スキンID
        /// </summary>
        [SerializeField]
        public int skin_id;

        /// <summary>
        /// 新規追加したスキンかどうか
        /// </summary>
        public bool isNewAdding
        {
            get
            {
                //LocalSettingからロード
                LoadStrageAddingSkin();

                //追加スキンリストに入っているか
                return m_newAddingUserSkinIdList.Contains(skin_id);
            }
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリストに追加する
        /// </summary>
        /// <param name="id">追加する日初ID</param>
        public static void AddNewAddingUserSkinId(int id)
        {
            // Loading before the add keeps the entries already in storage, so a later save writes
            // them back together with the new id instead of only this one.
            LoadStrageAddingSkin();

            if (m_newAddingUserSkinIdList.Contains(id) == false) {
                m_newAddingUserSkinIdList.Add(id);
            }
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリストから全て要素を消す
        /// </summary>
        public static void ClearNewAddingUserSkinId()
        {
            // Clears memory only and saves nothing. Because the loaded flag stays set, storage is
            // not read again, so the next save writes the emptied list over the stored ids.
            m_newAddingUserSkinIdList.Clear();
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリストから要素を消す
        /// </summary>
        /// <param name="id">消す所持スキンID</param>
        public static void RemoveNewAddingUserSkinId(int id)
        {
            // No load happens here. Before any other accessor has loaded the list, it is empty, so
            // the call neither removes nor saves anything.
            if (m_newAddingUserSkinIdList.Contains(id)) {
                m_newAddingUserSkinIdList.Remove(id);
                SaveStrageAddingSkin();
            }
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリストをLoca　lSettingから読み込む
        /// </summary>
        private static void LoadStrageAddingSkin()
        {
            if (isLoadNewAddingSkinList) {
                return;
            }
            // The flag is set before reading, so a missing stored value still counts as loaded and
            // later calls do not query storage again.
            isLoadNewAddingSkinList = true;

            //保存されている追加スキンリストの取得
            String str = SettingOnStrage.instance.GetValue(NEW_ADDING_SKIN_STRAGE_KEY);
            if (str == null) {
                return;
            }

            //josnから読み込んできた文字列を分割してリストに詰める
            string[] strList = str.Split(new char[] { ',' });
            // Blank pieces, non-numeric text and non-positive numbers are dropped; for example
            // "12,,0,abc,34" loads as 12 and 34.
            foreach (string tempStr in strList) {
                if (tempStr == null || tempStr.Length == 0) {
                    continue;
                }
                int intValue;
                if (int.TryParse(tempStr, out intValue) && intValue > 0) {
                    m_newAddingUserSkinIdList.Add(intValue);
                }
            }
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリストをLocalSettingに保存する
        /// </summary>
        public static void SaveStrageAddingSkin()
        {
            LoadStrageAddingSkin();

            string str = JoinStringFromInt(m_newAddingUserSkinIdList);
            SettingOnStrage.instance.SetValue(NEW_ADDING_SKIN_STRAGE_KEY, str);
        }

        /// <summary>
        /// Int型リストからStringを作る
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static string JoinStringFromInt(List<int> list)
        {
            List<string> strList = new List<string>();
            foreach (int item in list) {
                // Non-positive ids are skipped so the saved string holds only values that load
                // back; [5, 0, 9] is written as "5,9".
                if (item > 0) {
                    strList.Add(item.ToString());
                }
            }
            return string.Join(",",strList.ToArray());
        }

        /// <summary>
        /// プライマリキー
        /// </summary>
        public override string PrimaryKey
        {
            get { return (this.id).ToString(); }
        }

        /// <summary>
        /// 指定したデータが一致するかどうか判定する
        /// </summary>
        /// <returns>
        /// true:一致、false不一致
        /// </returns>
        /// <param name='searchObject'>
        /// 検索項目
        /// </param>
        /// <param name='obj'>
        /// 検索対象
        /// </param>
        public override bool IsMatch(string searchObject, object obj)
        {
            switch (searchObject)
            {
                case "id":
                    // The id option compares a string against PrimaryKey, so callers pass text
                    // such as "15", whereas skin_id needs a boxed int.
                    return ((string)obj == this.PrimaryKey);
                case "skin_id":
                    return ((int)obj == this.skin_id);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 新規に追加したスキンかどうか判定するためのリスト
        /// </summary>
        static private List<int> m_newAddingUserSkinIdList = new List<int>();

        /// <summary>
        /// 新規に追加したスキンリストが初期化されたかどうか
        /// </summary>
        static private bool isLoadNewAddingSkinList = false;

        /// <summary>
        /// 新規追加キャラか判定するリストをLocalSettingに保存する際のキー値
        /// </summary>
        static private readonly string NEW_ADDING_SKIN_STRAGE_KEY = "NewAddingSkin";
    }
}
