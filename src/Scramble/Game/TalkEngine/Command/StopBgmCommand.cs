/*
 * Stops the current BGM through the sound display and finishes immediately. It takes no parameters
 * and, unlike BgmVolumeCommand, has no fade time.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class StopBgmCommand : AbstractCommand
	{
		public string m_se;

		public const string COMMAND_NAME = "StopBgm";

		public StopBgmCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// BGM停止
            disp.sound.StopBgm();

			base.Execute(text, res, disp);
		}
	}

}
