/*
 * Keeps string settings as a lazily loaded singleton, stored in the "save" file as alternating key
 * and value lines. The first access to instance reads the file if a local cache exists and starts
 * empty otherwise. Each SetValue or DeleteValue rewrites the whole map to the file, and GetValue
 * returns null for a missing key.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.File;
using Scramble.Lib.Device;


namespace Scramble.Game.LocalSetting
{
    /// <summary>
    /// ローカル設定クラス
    /// (シングルトン)
    /// </summary>
    public class SettingOnStrage
    {
        static readonly private ResourceFileInfo SAVE_FILE = new ResourceFileInfo("save", null, true, null, true);
        static private SettingOnStrage m_instance;

        private Dictionary<string, string> m_list;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private SettingOnStrage()
        {
            m_list = new Dictionary<string, string>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="str">保存するローカル設定情報。</param>
        private SettingOnStrage(string str)
        {
            m_list = new Dictionary<string, string>();
            if (String.IsNullOrEmpty(str))
            {
                return;
            }

            // "a\n1\nb\n2\n" splits into five parts ending in "". The odd count drops that
            // trailing empty part, leaving the pairs (a, 1) and (b, 2). A duplicate key keeps its
            // last value.
            string[] dataArray = str.Split('\n');
            int dataNum = dataArray.Length;
            // The format has no escaping, so keys and values must not contain '\n'; one would
            // shift every later pair.
            if (dataNum % 2 == 1)
            {
                dataNum--;
            }
            for (int i = 0; i < dataNum; i += 2)
            {
                m_list[dataArray[i]] = dataArray[i + 1];
            }
        }

        public static SettingOnStrage instance
        {
            get
            {
                if (m_instance == null)
                {
                    LoadInstance();
                }
                return m_instance;
            }
        }

        private static void LoadInstance()
        {
            string str = null;
            if (SAVE_FILE.existLocalCache)
            {
                str = SAVE_FILE.ReadAsString();
            }
            m_instance = new SettingOnStrage(str);
        }

        /// <summary>
        /// ローカル設定の全情報を取得する。
        /// </summary>
        /// <returns>ローカル設定の全情報</returns>
        public override string ToString()
        {
            string str = string.Empty;
            foreach (var item in m_list)
            {
                // Each pair ends with a newline, so the output always has an even number of lines
                // plus a trailing empty part, which the constructor drops. Pairs come out in the
                // dictionary's enumeration order.
                str += item.Key + "\n" + item.Value + "\n";
            }
            return str;
        }

        private void Save()
        {
            // メモリの情報をストレージに保存する。
            SAVE_FILE.WriteString(this.ToString());
        }

        /// <summary>
        /// ローカル設定の一つを読み取る。
        /// </summary>
        /// <param name="key">取りたい設定情報に使うkey</param>
        /// <returns>取りたい設定情報（なければnull）</returns>
        public string GetValue(string key)
        {
            if (m_list.ContainsKey(key))
            {
                return m_list[key];
            }
            return null;
        }

        /// <summary>
        /// ローカル設定の一つを設定する。
        /// </summary>
        /// <param name="key">設定情報に使うkey</param>
        /// <param name="value">設定する情報</param>
        public void SetValue(string key, string value)
        {
            // A null value is written as an empty line, so after a reload it reads back as ""
            // rather than null.
            m_list[key] = value;
            this.Save();
        }

        /// <summary>
        /// ローカル設定の一つを削除する。
        /// </summary>
        /// <param name="key">設定情報に使うkey</param>
        public void DeleteValue(string key)
        {
            // Removing a missing key changes nothing, but the file is still rewritten.
            m_list.Remove(key);
            this.Save();
        }
    }
}
