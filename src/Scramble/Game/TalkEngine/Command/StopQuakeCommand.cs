/*
 * Screen-effect command preset to stop quaking on the whole screen. Its Execute override only
 * forwards to ScreenEffectCommandBase, which issues the stop at the parsed power or at all three
 * levels.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class StopQuakeCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "StopQuake";

		public StopQuakeCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.StopQuake;
			m_targetType = ScreenEffectDisplay.eTargetType.All;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			base.Execute(text, res, disp);
		}
	}

}
