/*
 * Builds the ordered command list for a scenario. Quoted text inside a line becomes a
 * "Msg(Scenario_NNN)" command, and the rest of the line becomes a separate command after it. Once
 * every line is parsed, any parameter that exactly equals a define key is replaced by that key's
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.TalkEngine.Common;

namespace Scramble.Game.TalkEngine.Data
{
	public class ScriptDataList : AbstractTalkEngineDataList
	{
		private List<ScriptData> m_list;

		public ScriptDataList (string[] datas, Dictionary<string,string> defines)
		{
			m_list = new List<ScriptData>();
			TextToData(datas);
			
			foreach(ScriptData item in m_list) {
				for(int i = 0; i < item.paramList.Length; ++i) {
					// Only whole parameters are matched; a define key appearing inside a longer
					// parameter is left alone.
					if(defines.ContainsKey(item.paramList[i])) {
						item.paramList[i] = defines[item.paramList[i]];
					}
				}
			}
		}

		public ScriptData[] list {
			get {
				// Returns a new array on every call, so changing the array does not affect the
				// stored list.
				return m_list.ToArray();
			}
		}

		protected override void AddLineData (string str)
		{
			// ﾀｸﾞ内を抽出
			string msgData = GetRangeText (str, "'", "'");
			// 見つかれば先にメッセージ処理を入れる
			if (0 < msgData.Length) {
				// ﾒｯｾｰｼﾞが何回目か、
				int count = m_list.Count (item => item.command == "Msg");
				// The number counts every Msg command already in the list, including ones written
				// out in the script. With two before it, this line adds "Msg(Scenario_002)". That
				// text has no quote, so the recursive call goes straight to the plain parse.
				AddLineData (string.Format("Msg(Scenario_{0:000})", count));
				// 置き換える。
				str = str.Replace (string.Format ("'{0}'", msgData), string.Empty);

				// 空だったら返す。
				if (string.IsNullOrEmpty (str)) {
					// A line that held nothing but quoted text adds only the Msg command.
					return;
				}
			}
			
			ScriptData buffer = new ScriptData (str);

			m_list.Add (buffer);

			base.AddLineData (str);
		}

		public ScriptData GetData(int index)
		{
			return m_list [index];
		}
	}
}
