/*
 * Marks the end of a script and carries an end code. The constructor defaults the code to "0", but
 * SetData replaces it with param1 even when param1 is missing. Execute is inherited, so this
 * command only signals completion.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class EndCommand : AbstractCommand
	{
		private string m_endcode;

		public EndCommand(string endcode = "0")
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_endcode = endcode;
		}

		public string endcode
		{
			get
			{
				return m_endcode;
			}
		}

		public const string COMMAND_NAME = "End";

		public override void SetData(ScriptData data)
		{
			m_endcode = data.param1;
		}


	}

}
