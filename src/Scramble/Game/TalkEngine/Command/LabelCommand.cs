/*
 * Stores the label text from param1 for readers of the label property. It sets SEQUENCE explicitly
 * and does not override Execute.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class LabelCommand : AbstractCommand
	{
		private string m_label;
		public string label
		{
			get { return m_label; }
		}

		public const string COMMAND_NAME = "Label";

		public LabelCommand()
		{
			executeType = ExecuteType.SEQUENCE;
		}

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
		}
	}
}
