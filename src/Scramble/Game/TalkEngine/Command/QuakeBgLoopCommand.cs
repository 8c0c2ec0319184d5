/*
 * Screen-effect command preset to a looping quake on the background only; ScreenEffectCommandBase
 * reads the strength and applies it.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class QuakeBgLoopCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "QuakeBgLoop";

		public QuakeBgLoopCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.QuakeLoop;
			m_targetType = ScreenEffectDisplay.eTargetType.Bg;

		}
	}

}
