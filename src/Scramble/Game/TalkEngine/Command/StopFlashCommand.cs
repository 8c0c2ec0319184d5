/*
 * Stops flashing on the display manager and finishes at once, without waiting on any flash
 * callback.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class StopFlashCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "StopFlash";

		public StopFlashCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.StopFlash();

			base.Execute(text, res, disp);
		}
	}
}
