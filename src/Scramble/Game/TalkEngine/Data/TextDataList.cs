/*
 * Turns the quoted text of each input line into a TextData entry keyed by a generated label. The
 * constructor hands the raw lines to the inherited TextToData, and the overridden AddLineData
 * stores each entry. The voice value of each entry that has one is also collected in a separate
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Data
{
    public class TextDataList : AbstractTalkEngineDataList
    {
        private Dictionary<string, TextData> m_list;

        private List<string> m_voiceFileList;

        public TextDataList(string[] data)
        {
            m_list = new Dictionary<string, TextData>();
            m_voiceFileList = new List<string>();
            TextToData(data);
        }

        /// <summary>
        /// Lines with nothing between single quotes are skipped and get no label number.
        /// </summary>
        protected override void AddLineData(string str)
        {
            var line = GetRangeText(str, "'", "'");
            if (line.Length == 0) return;

            var count = m_list.Count;
            // The label number is the count of entries stored so far, zero-padded to three digits,
            // so the third stored line becomes "Scenario_002,,,text" with two empty middle fields.
            str = string.Format("Scenario_{0:000},{1},{2},{3}", count, string.Empty, string.Empty,
                line);

            var val = new TextData(str);
            if (val.label == null)
            {
                return;
            }
            m_list[val.label] = val;

            // Any voice value other than the empty string is added, duplicates included.
            if (string.Empty != val.voice)
            {
                m_voiceFileList.Add(val.voice);
            }

            base.AddLineData(str);
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown label throws KeyNotFoundException.
        /// </summary>
        public TextData GetData(string label)
        {
            return m_list[label];
        }
    }
}
