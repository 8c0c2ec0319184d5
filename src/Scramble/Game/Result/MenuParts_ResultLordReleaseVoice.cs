/*
 * Stores the lord voice name that the lord-release panel assigns in Setup. PlayVoice plays a fixed
 * effect sound and then that voice, looking up both from the sound pool's single-asset resources.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Sound;
using UnityEngine;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultLordReleaseVoice : MonoBehaviour
	{
		private string m_lordVoice;

		public string lordVoice
        {
			get
            {
				return m_lordVoice;
            }
			set
            {
				m_lordVoice = value;
            }
        }

		private void PlayVoice()
        {
			var effectRes = SoundPool.instance.GetResource("SE_6013", "se", "singleassets");
			var voiceRes = SoundPool.instance.GetResource(lordVoice, "voice", "singleassets");
			SoundSystem.instance.Play(effectRes, null, 0f);
			// Both Play calls are issued in the same frame, so the effect and the voice start
			// together.
			SoundSystem.instance.Play(voiceRes, null, 0f);
        }
	}
}
