/*
 * Stops the sound effect on the channel given in param1 and finishes at once.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
    public class StopSeCommand : AbstractCommand
    {
        private int m_channel;
        
		public const string COMMAND_NAME = "StopSe";

        public StopSeCommand()
        {
            executeType = ExecuteType.IMMEDIATELY;
        }

        public override void SetData(ScriptData data)
        {
			// Uses the same default channel as SeCommand, so a plain Se followed by a plain StopSe
			// both target channel 1.
			m_channel = TalkEngineUtility.ToInt(data.param1, 1);

            base.SetData(data);
        }

        public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
        {
			disp.sound.StopSe(m_channel);

            base.Execute(text, res, disp);
        }
        
    }

}
