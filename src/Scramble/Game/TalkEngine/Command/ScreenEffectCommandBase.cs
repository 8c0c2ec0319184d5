/*
 * Shared base for the quake commands. Subclasses set the effect and target in their constructors,
 * SetData reads the power level from param1, and Execute applies the effect and finishes without
 * waiting.
 */
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class ScreenEffectCommandBase : AbstractCommand
	{
		public ScreenEffectDisplay.ePowerType m_powerType{ get; private set; }

		protected ScreenEffectDisplay.eEffectType m_effectType;

		protected ScreenEffectDisplay.eTargetType m_targetType;

		public ScreenEffectCommandBase()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			int powerType = 0;

			// A non-numeric param1 leaves the power at the enum's zero value.
			if (int.TryParse(data.param1, out powerType))
			{
				m_powerType = (ScreenEffectDisplay.ePowerType)powerType;
			}

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// When the power is Null, the effect is issued three times, once at each of Low, Mid
			// and High.
			if (m_powerType != ScreenEffectDisplay.ePowerType.Null)
			{
				disp.effect.ScreenEffect(m_effectType, m_targetType, m_powerType);
			}
			else
			{
				disp.effect.ScreenEffect(m_effectType, m_targetType, ScreenEffectDisplay.ePowerType.Low);
				disp.effect.ScreenEffect(m_effectType, m_targetType, ScreenEffectDisplay.ePowerType.Mid);
				disp.effect.ScreenEffect(m_effectType, m_targetType, ScreenEffectDisplay.ePowerType.High);
			}

			base.Execute(text, res, disp);
		}
	}
}
