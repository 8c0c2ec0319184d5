/*
 * Screen-effect command preset to stop quaking on the background only; the base class issues the
 * stop at the power level from param1.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class StopQuakeBgCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "StopQuakeBg";

		public StopQuakeBgCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.StopQuake;
			m_targetType = ScreenEffectDisplay.eTargetType.Bg;
		}
	}

}
