/*
 * One parsed script command. The name is the text before the first "(" and the parameters are the
 * comma-separated text up to the last ")". For example "Msg(Scenario_003)" gives command "Msg",
 * param1 "Scenario_003" and param2 null.
 */
using UnityEngine;

using Scramble.Game.TalkEngine.Common;

namespace Scramble.Game.TalkEngine.Data
{
	public class ScriptData
	{
		public string command { get; private set; }

		private string[] m_params;

		public ScriptData (string data)
		{
			string commandName;
			m_params = TalkEngineUtility.ToScrpitList (data, out commandName);
			this.command = commandName;
		}

		public int paramCount { get { return m_params.Length; } }

		/// <summary>
		/// This is the same array the param getters read, so changing it in place also changes
		/// param1 to param7.
		/// </summary>
		public string[] paramList {
			get {
				return m_params;
			}
		}

		public string param1 {
			get {
				// Past the parameter count the getters return null. A command written without
				// parentheses still has one empty parameter, so its param1 is "" rather than null.
				return (0 < m_params.Length) ? m_params [0] : null;
			}
		}

		public string param2 {
			get {
				return (1 < m_params.Length) ? m_params [1] : null;
			}
		}

		public string param3 {
			get {
				return (2 < m_params.Length) ? m_params [2] : null;
			}
		}

		public string param4 {
			get {
				return (3 < m_params.Length) ? m_params [3] : null;
			}
		}

		public string param5 {
			get {
				return (4 < m_params.Length) ? m_params [4] : null;
			}
		}

		public string param6 {
			get {
				return (5 < m_params.Length) ? m_params [5] : null;
			}
		}

		public string param7 {
			get {
				return (6 < m_params.Length) ? m_params [6] : null;
			}
		}
	}
}
