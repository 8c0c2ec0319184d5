/*
 * Changes BGM volume over time. SetData reads a target volume from param1 and a fade length in
 * milliseconds from param2, and Execute passes both to the sound display and finishes immediately.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class BgmVolumeCommand : AbstractCommand
	{
		private int m_volume = 100;

		private float m_durationSec;

		public const string COMMAND_NAME = "BgmVolume";

		public BgmVolumeCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			int volume;

			// A non-integer param1 keeps the current value, which is 100 unless changed.
			if (int.TryParse(data.param1, out volume))
			{
				m_volume = volume;
			}

			// Converts milliseconds to seconds, e.g. "500" becomes 0.5; a missing value gives 0.
			m_durationSec = TalkEngineUtility.ToFloat(data.param2, 0f) / 1000f;

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.sound.BgmVolume(m_volume, m_durationSec);
			base.Execute(text, res, disp);
		}
	}
}
