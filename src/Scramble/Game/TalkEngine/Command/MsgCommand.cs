/*
 * Shows the message window, points the text manager at the message labelled param1, and starts
 * displaying it. The command finishes when the window calls back.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class MsgCommand : AbstractCommand
	{
		private string m_label;

		public const string COMMAND_NAME = "Msg";

		public MsgCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.ShowWindow(true, null);
			text.SetCurrent(m_label);
            
            // Only when the body text is empty does the speaker replay its motion and the flick
            // sound play. Text that continues after an R line feed skips both.
            if (disp.window.message.bodyText.text.Length == 0)
            {
                if (disp.window.message.speaker)
                {
                    disp.window.message.speaker.ReplayMotion();
                }
                // メッセージ送り音
                SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.FLICK));
            }
				
			// Text is pulled through NextMessageSupplier, and OnFinish becomes the window's
			// completion callback.
			disp.window.message.StartMessage(text.NextMessageSupplier, OnFinish);
		}
	}
}
