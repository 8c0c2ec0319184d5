/*
 * Fades the screen in from a color (black by default) and waits before finishing. The duration and
 * the wait are given in milliseconds and stored as seconds.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class FadeInCommand : AbstractCommand
	{
		private float m_durationSec = 1f;

		private Color m_color;

		private float m_waitTimeSec;

		public const string COMMAND_NAME = "FadeIn";

		public FadeInCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_durationSec = TalkEngineUtility.ToFloat(data.param1, 0f) / 1000f;
			m_color = TalkEngineUtility.ToColor(data.param2, Color.black);
			// The wait defaults to the fade duration: param1 "800" with no param3 gives 0.8 s for
			// both. A longer param3 holds the script after the fade has ended.
			m_waitTimeSec = TalkEngineUtility.ToFloat(data.param3, m_durationSec * 1000f) / 1000f;

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.FadeIn(m_color, m_durationSec);
			// The fade and the wait start together, and only the wait decides when completion
			// fires.
			disp.Wait(m_waitTimeSec, () => {
				base.Execute(text, res, disp);
			});
		}
	}
}
