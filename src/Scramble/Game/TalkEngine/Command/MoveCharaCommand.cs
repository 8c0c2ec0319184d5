/*
 * Queued command that moves the actor labelled in param1 to the position named in param2 and
 * finishes right after starting the move, without waiting on it.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class MoveCharaCommand : AbstractCommand
	{
		private string m_label;

		private string m_pos;

		public MoveCharaCommand()
		{
			executeType = ExecuteType.QUEUE;
		}

		public const string COMMAND_NAME = "MoveChara";

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
			m_pos = data.param2;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.actorLayer.GetActor(m_label).MoveTo(m_pos);

			OnFinish();
		}
	}
}
