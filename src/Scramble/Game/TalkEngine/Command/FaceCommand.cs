/*
 * Queued command that starts the face motion named in param2 on the actor labelled param1, then
 * finishes without waiting for the motion.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class FaceCommand : AbstractCommand
	{
		private string m_label;

		private string m_motion;

		public FaceCommand()
		{
			executeType = ExecuteType.QUEUE;
		}

		public const string COMMAND_NAME = "Face";

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
			m_motion = data.param2;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.actorLayer.GetActor(m_label).StartFaceMotion(m_motion);

			OnFinish();
		}
	}
}
