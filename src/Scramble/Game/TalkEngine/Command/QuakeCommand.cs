/*
 * Screen-effect command preset to a one-shot quake on the whole screen; the base class supplies
 * strength handling.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class QuakeCommand : ScreenEffectCommandBase
	{
		public const string COMMAND_NAME = "Quake";

		public QuakeCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
			m_effectType = ScreenEffectDisplay.eEffectType.Quake;
			m_targetType = ScreenEffectDisplay.eTargetType.All;
		}
	}

}
