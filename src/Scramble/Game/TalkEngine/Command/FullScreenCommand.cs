/*
 * Name command that first switches to the window keyed "SdWindow", then runs NameCommand's speaker
 * binding and window positioning, which also finishes the command.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class FullScreenCommand : NameCommand
	{
		public const string COMMAND_NAME = "FullScreen";

		public FullScreenCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
            disp.window.ChangeWindow("SdWindow");

			base.Execute(text, res, disp);
		}
	}

}
