/*
 * Looks up the BGM resource named in param1, starts playing it through the sound display, and
 * signals completion right away without waiting on playback.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class BgmCommand : AbstractCommand
	{
		private string m_bgm;

		public const string COMMAND_NAME = "Bgm";

		public BgmCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_bgm = data.param1;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			SoundResource bgm = res.GetBgm(m_bgm);
			disp.sound.PlayBgm(bgm);
			OnFinish();
		}
	}
}
