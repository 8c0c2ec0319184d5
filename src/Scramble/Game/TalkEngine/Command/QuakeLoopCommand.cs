/*
 * Screen-effect command preset to a looping quake on the whole screen; ScreenEffectCommandBase
 * reads the strength and applies it.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class QuakeLoopCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "QuakeLoop";

		public QuakeLoopCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.QuakeLoop;
			m_targetType = ScreenEffectDisplay.eTargetType.All;
		}
	}

}
