/*
 * Plays the voice clip named by the first parameter. When the second parameter allows it and a
 * speaker is shown, the speaker's mouth is opened before playback and closed in PlayVoice's
 * completion callback. base.Execute runs as soon as PlayVoice returns, not from that callback.
 */
using UnityEngine;
using DG.Tweening;
using Norberex.BaseSystem.Sound;

using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class VoiceCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "Voice";

		private string m_key;
		private bool m_mouthMove;

		public VoiceCommand() 
		{
			executeType = ExecuteType.IMMEDIATELY;
		}
		
		public override void SetData(ScriptData data)
		{
			m_key = data.param1;
			// ToBool defaults to true, so a missing or unparsable second parameter still turns
			// mouth movement on.
			m_mouthMove = TalkEngineUtility.ToBool (data.param2);
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			if (disp.speakerExists && m_mouthMove) {
				disp.window.message.speaker.SetEnabledMouth (true);
			}

			SoundResource soundRes = res.GetVoice (this.m_key);
			disp.sound.PlayVoice(soundRes, () => {
				if (disp.speakerExists && m_mouthMove) {
					disp.window.message.speaker.SetEnabledMouth (false);
				}
			});
			
			base.Execute (text, res, disp);
		}
	}
}
