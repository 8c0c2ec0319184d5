/*
 * Waits for a tap from the input display and finishes only inside the tap callback. Unlike
 * CCommand, it shows no page icon and plays no sound.
 */
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class TapCommand : AbstractCommand
	{
		public TapCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public const string COMMAND_NAME = "Tap";

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.input.Tap(() => {
				base.Execute(text, res, disp);
			});
		}
	}
}
