/*
 * Holds a lookup table that maps asset keys to a bundle name and an asset name, read from and
 * written back to comma-separated text lines. Add stores each entry under its key and gives it a
 * sequential integer id, kept in two dictionaries so lookups work in both directions. Add also
 * files the entry under its category, which is the key up to its last slash. LoadTable clears all
 * state through Clear and then passes each usable line to Add. SaveTable writes the key, bundle
 * name and asset name of each entry back out. Lookups return null or 0 when the key, id or
 * category is absent.
 */
namespace Norberex.BaseSystem.AB
{
    #region Using
    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;

    using UnityEngine;
    #endregion

    public class ABTable
    {
        //=================================================================
        // Class
        //=================================================================
        public class TableData
        {
            /// <summary>
            /// Bundle holding the asset, taken from the second field of a table line.
            /// </summary>
            public string assetBundleName;
            /// <summary>
            /// Asset name inside that bundle, taken from the third field.
            /// </summary>
            public string assetName;
        }

        //=================================================================
        // Field
        //=================================================================
        private Dictionary<string, TableData> m_table;
        /// <summary>
        /// Key to id. Ids start at 1, so a result of 0 from GetAssetId means the key is absent.
        /// </summary>
        private Dictionary<string, int> m_keyToIdTable;
        /// <summary>
        /// Reverse of m_keyToIdTable, used by GetAssetNameAtId.
        /// </summary>
        private Dictionary<int, string> m_idToNameTable;
        /// <summary>
        /// Category to the TableData of its keys, in the order they were added. These are the same
        /// instances that m_table holds.
        /// </summary>
        private Dictionary<string, List<TableData>> m_categoryTable;
        /// <summary>
        /// Last id handed out. GenerateNewId pre-increments it.
        /// </summary>
        private int m_idGenerator = 0;

        //=================================================================
        // Initialize
        //=================================================================
        /// <summary>
        /// Initialize
        /// </summary>
        public ABTable()
        {
            // Starts with empty dictionaries so that lookups work before any table is loaded.
            this.Clear(0);
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Clear
        /// </summary>
        /// <param name="capacity"></param>
        public void Clear(int capacity)
        {
            // Ids are handed out again from 1 after each Clear.
            m_idGenerator = 0;
            // The dictionaries are replaced, not emptied, so lists that GetListWithCategory
            // returned earlier keep their old contents. The capacity is only an initial size.
            m_table = new Dictionary<string, TableData>(capacity);
            m_keyToIdTable = new Dictionary<string, int>(capacity);
            m_idToNameTable = new Dictionary<int, string>(capacity);
            m_categoryTable = new Dictionary<string, List<TableData>>(capacity);
        }

        //=================================================================
        // Func
        //=================================================================
        /// <summary>
        /// Load Table File
        /// </summary>
        /// <param name="asset"></param>
        /// <returns></returns>
        public bool LoadTable(string asset)
        {
            // Turns Windows line endings into plain newlines first, so no trailing carriage return
            // stays on the asset name field.
            asset = asset.Replace("\r\n", "\n");
            string[] lines = asset.Split(ABSystemConfigs.ASSET_TABLE_NEW_LINE);
            int lineLength = lines.Length;
            // The line count is only a capacity hint. Blank and short lines count toward it too.
            this.Clear(lineLength);

            string line = null;
            string[] data;
            for(int i = 0; i < lineLength; i++)
            {
                line = lines[i];
                // A line needs key, bundle and asset name. Lines with fewer fields, such as an
                // empty last line, are skipped, and fields after the third are ignored. For
                // example, "ui/icon,ui_bundle,icon" gives key "ui/icon", bundle "ui_bundle" and
                // asset "icon".
                data = line.Split(ABSystemConfigs.ASSET_TABLE_SEPARATOR);
                if (data.Length < 3)
                    continue;
                // Add drops duplicate keys, so the first line with a given key wins.
                this.Add(data[0], data[1], data[2]);
            }

            // Returns true whatever the content. Skipped and duplicate lines are not reported.
            return true;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Save Table File
        /// </summary>
        /// <returns></returns>
        public string SaveTable()
        {
            // Assumes roughly 100 characters per entry. This only sets the starting buffer size.
            StringBuilder content = new StringBuilder(m_table.Count*100);

            // Output order follows dictionary enumeration, which is not guaranteed to match the
            // load order.
            foreach(KeyValuePair<string, TableData> kv in m_table)
            {
                content.Append(kv.Key);
                content.Append(ABSystemConfigs.ASSET_TABLE_SEPARATOR);
                content.Append(kv.Value.assetBundleName);
                content.Append(ABSystemConfigs.ASSET_TABLE_SEPARATOR);
                content.Append(kv.Value.assetName);
                content.Append(ABSystemConfigs.ASSET_TABLE_NEW_LINE);
            }

            // Removes the final newline so the text does not end with an empty line.
            if (content.Length > 0)
                content = content.Remove(content.Length - 1,1);

            return content.ToString();
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Add Table Data
        /// </summary>
        /// <param name="key"></param>
        /// <param name="assetBundleName"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        public bool Add(string key, string assetBundleName, string assetName)
        {
            // For a duplicate key, returns false and keeps the existing entry and its id.
            if (m_table.ContainsKey(key) == true)
                return false;
            
            int newId = this.GenerateNewId();

            TableData td = new TableData();
            td.assetBundleName = assetBundleName;
            td.assetName = assetName;

            m_table.Add(key, td);
            m_keyToIdTable.Add(key, newId);
            m_idToNameTable.Add(newId, key);

            // The category is the key up to but not including the last slash, so "ui/icons/star"
            // gives "ui/icons".
            string category = key.Substring(0,key.LastIndexOf('/'));

            List<TableData> tdArr = null;
            // Appends to the category's list, creating the list on first use.
            if (m_categoryTable.TryGetValue(category, out tdArr) == true)
                tdArr.Add(td);
            else
            {
                tdArr = new List<TableData>();
                tdArr.Add(td);
                m_categoryTable.Add(category, tdArr);
            }
            
            return true;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Get TableData
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TableData GetTableData(string key)
        {
            TableData td;

            // TryGetValue leaves td null on a miss, so an unknown key returns null.
            m_table.TryGetValue(key, out td);
            return td;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Get AssetId
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetAssetId(string key)
        {
            int assetId = 0;

            // A miss leaves 0, which no entry receives because ids start at 1.
            m_keyToIdTable.TryGetValue(key, out assetId);

            return assetId;
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Get AssetName
        /// </summary>
        /// <param name="assetId"></param>
        /// <returns></returns>
        public string GetAssetNameAtId(int assetId)
        {
            string name = null;        

            // An unknown id leaves name null.
            m_idToNameTable.TryGetValue(assetId, out name);

            return name;
        }
        
        //-----------------------------------------------------------------
        /// <summary>
        /// Get AssetNamesAll
        /// </summary>
        /// <returns></returns>
        public string[] GetAssetNamesAll()
        {
            List<string> finalAssetNames = new List<string>(m_table.Count);
            // Collects the keys, not the assetName values, into a new array on each call.
            foreach (string assetName in m_table.Keys)
            {
                finalAssetNames.Add(assetName);
            }

            return finalAssetNames.ToArray();
        }

        //-----------------------------------------------------------------
        /// <summary>
        /// Get ListWithCategory
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public List<TableData> GetListWithCategory(string category)
        {
            List<TableData> td = null;

            // Returns the stored list itself, not a copy, so changes made by the caller alter the
            // table. Returns null for an unknown category.
            m_categoryTable.TryGetValue(category, out td);

            return td;
        }


        //=================================================================
        // Function
        //=================================================================
        /// <summary>
        /// Generate New Id
        /// </summary>
        /// <returns></returns>
        private int GenerateNewId()
        {
            // Pre-increments, so the first call after Clear returns 1.
            return ++m_idGenerator;
        }
        //=================================================================
    }
}
