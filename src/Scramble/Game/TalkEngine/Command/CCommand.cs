/*
 * Click-wait command. It shows the next-page icon and waits for a tap; on the tap it plays the
 * flick sound, resets the message window's skip state, and only then signals completion.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class CCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "C";

		public CCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(Data.ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			if (disp.window.message) // 互換プレビューでがｍここにくるようになった
			{
				disp.window.message.nextPageIconDisplay = true;
			}

			disp.input.Tap(() => {
				if (disp.window.message) // 互換プレビューでがｍここにくるようになった
				{
					SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.FLICK));
					disp.window.message.ResetSkip();
				}

				// Completion runs even when there is no message window, so the script still
				// advances.
				base.Execute(text, res, disp);
			});
		}
	}

}
