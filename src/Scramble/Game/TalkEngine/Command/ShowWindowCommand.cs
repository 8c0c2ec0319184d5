/*
 * Shows or hides the message window according to param1. Unlike ShowMsg, it finishes only when the
 * window's show or hide callback fires.
 */
using Scramble.Game.TalkEngine.Const;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class ShowWindowCommand : AbstractCommand
	{
		private bool m_isShow;

		public const string COMMAND_NAME = "ShowWindow";

		public ShowWindowCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}
                           
		public override void SetData(ScriptData data)
		{
			m_isShow = BoolConst.ToBool(data.param1);
		}
                               
		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.ShowWindow(m_isShow, OnFinish);
		}
	}
}
