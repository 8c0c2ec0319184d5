/*
 * Screen-effect command that sets no effect or target type of its own, so it runs with the zero
 * values of those enums. Its overrides only forward to the base class.
 */
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class QuakeCharaCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "QuakeChara";

		public QuakeCharaCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			base.Execute(text, res, disp);
		}
	}
}
