/*
 * Screen-effect command preset to a one-shot quake on the background only; the base class reads
 * its strength from param1.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class QuakeBgCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "QuakeBg";

		public QuakeBgCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.Quake;
			m_targetType = ScreenEffectDisplay.eTargetType.Bg;
		}
	}

}
