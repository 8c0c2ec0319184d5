/*
 * Flash with script-set timing. SetData reads a color, three millisecond durations and a repeat
 * count, and Execute runs the flash, signalling completion only from the flash's own callback.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class CustomFlashCommand : AbstractCommand
	{
		private Color m_color;

		private int m_fadeInMsec, m_durationMsec, m_fadeOutMsec;

		private int m_count = 1;

		public const string COMMAND_NAME = "CustomFlash";

		public CustomFlashCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);

			// Defaults are white, 500 ms fade in, 500 ms hold, 500 ms fade out, and one flash.
			m_color = TalkEngineUtility.ToColor(data.param1, Color.white);
			m_fadeInMsec = TalkEngineUtility.ToInt(data.param2, 500);
			m_durationMsec = TalkEngineUtility.ToInt(data.param3, 500);
            m_fadeOutMsec = TalkEngineUtility.ToInt(data.param4, 500);
			m_count = TalkEngineUtility.ToInt(data.param5, 1);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// Script order is fade in, hold, fade out, but Flash takes fade out before hold, which
			// is why the hold value comes third here.
			disp.Flash(m_color, m_fadeInMsec, m_fadeOutMsec, m_durationMsec, m_count, () => {
				base.Execute(text, res, disp);
			});
		}
	}
}
