/*
 * Shows or hides the message text according to param1, converted by BoolConst, and finishes at
 * once without touching the window itself.
 */
using Scramble.Game.TalkEngine.Const;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class ShowMsgCommand : AbstractCommand
	{
		private bool m_isShow;

		public const string COMMAND_NAME = "ShowMsg";

		public ShowMsgCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_isShow = BoolConst.ToBool(data.param1);
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.message.ShowMessage(m_isShow);

			base.Execute(text, res, disp);
		}
	}

}
