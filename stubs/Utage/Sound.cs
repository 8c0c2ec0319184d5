// Stands in for Utage's sound manager (voices read by lip sync) and its lip sync base: no audio plays, so no voice is heard.
using UnityEngine;

namespace Utage
{
	public class SoundManager : MonoBehaviour
	{
		static SoundManager s_instance;

		public static SoundManager GetInstance()
		{
			if (s_instance == null) s_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			return s_instance;
		}

		public bool IsPlayingVoice(string characterLabel) { return false; }

		public float GetVoiceSamplesVolume(string characterLabel) { return 0f; }
	}

	// Moves a character's mouth while its voice plays: Play starts it, Cancel stops it.
	public abstract class LipSynchBase : MonoBehaviour
	{
		public string CharacterLabel { get; set; }
		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
			OnStartLipSync();
		}

		public void Cancel()
		{
			IsPlaying = false;
			OnStopLipSync();
		}

		protected bool CheckVoiceLipSync() { return SoundManager.GetInstance().IsPlayingVoice(CharacterLabel); }

		protected abstract void OnStartLipSync();
		protected abstract void OnUpdateLipSync();
		protected abstract void OnStopLipSync();

		void Update()
		{
			if (IsPlaying) OnUpdateLipSync();
		}
	}
}
