/*
 * Plays the sound effect named in param1 on a channel, optionally looping, and finishes without
 * waiting for the sound to end.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class SeCommand : AbstractCommand
	{
        private string m_se;
        private bool m_loop = false;
        private int m_channel = 1;

		public const string COMMAND_NAME = "Se";

		public SeCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_se = data.param1;
            // Loop defaults to false and the channel to 1, so a bare "Se name" plays once on
            // channel 1, the same channel StopSeCommand uses by default.
            m_loop = TalkEngineUtility.ToBool(data.param2, false);
            m_channel = TalkEngineUtility.ToInt(data.param3, 1);

            base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// SE再生
            SoundResource se = res.GetSe(m_se);
            disp.sound.PlaySe(se, m_channel, m_loop);

			base.Execute(text, res, disp);
		}
        
	}
}
