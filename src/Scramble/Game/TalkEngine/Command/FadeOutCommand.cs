/*
 * Hides the message window, fades the screen out to a color (black by default), and finishes once
 * the wait has elapsed. Timing is parsed the same way as in FadeInCommand.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class FadeOutCommand : AbstractCommand
	{
		private float m_durationSec = 1f;

		private Color m_color;

		private float m_waitTimeSec;

		public const string COMMAND_NAME = "FadeOut";

		public FadeOutCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			// For example, "1000" gives a 1 s fade, and a missing value gives 0 s.
			m_durationSec = TalkEngineUtility.ToFloat(data.param1, 0f) / 1000f;
			m_color = TalkEngineUtility.ToColor(data.param2, Color.black);
			// As in FadeIn, the wait is given in milliseconds and defaults to the duration.
			m_waitTimeSec = TalkEngineUtility.ToFloat(data.param3, m_durationSec * 1000f) / 1000f;

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// Hidden with a null callback, so hiding the window does not hold up this command.
			disp.window.ShowWindow(false, null);

			disp.FadeOut(m_color, m_durationSec);
			// Completion comes from the wait, not the fade, so a wait shorter than the fade lets
			// the script continue mid-fade.
			disp.Wait(m_waitTimeSec, () => {
				base.Execute(text, res, disp);
			});
		}
	}

}
