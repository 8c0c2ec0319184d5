/*
 * Plays a looping sound for a card shown in detail once the user card's limit_break is above 0.
 * The path comes from the card's skin when one is set and from the card master otherwise. Every
 * Setup call and OnDisable first stop the current sound with a fade, so at most one resource is
 * held at a time.
 */
using Scramble.Lib.Sound;
using UnityEngine;

namespace Scramble.Game.Common.Card.Parts
{
	/// <summary>
	/// カード詳細再生音楽.
	/// </summary>
	public class CardPlayBgm : AbstractCardParts
	{
		private Norberex.BaseSystem.Sound.SoundResource m_soundResource;
		private bool m_isPlaying;
		/// <summary>
		/// Seconds of fade used whenever StopBGM ends the current sound.
		/// </summary>
		private readonly float m_fadeOutDuration = 0.5f;

        #region public function
		private void OnDisable()
		{
			this.StopBGM();
		}

		public override void Setup( Game.Master.CardMasterData cardMasterData )
		{
			base.Setup(cardMasterData);
			StopBGM();
		}

		public override void Setup(Game.Master.UserCardData userCardData)
		{
			// 再生していたら止める
			base.Setup(userCardData);
			StopBGM();

			// 限界突破していたら再生する
			if (0 < userCardData.limit_break)
			{
				var skinData = Master.SkinMasterData.GetMaster(userCardData.skin_id);
				// A missing skin, or a skin with id 0, falls back to the card master's
				// se_file_path. An empty path plays nothing.
				var path = (skinData == null || skinData.id == 0) ? userCardData.GetCardMaster().se_file_path : skinData.se_file_path;
				
				if (!string.IsNullOrEmpty(path))
				{
					var sr = SoundPool.instance.GetResource(path, "se", "singleassets");
					// Looping is set before the resource is stored and played, so the sound
					// repeats until StopBGM or OnDisable ends it.
					sr.SetLoop(true);
					m_soundResource = sr;
					this.PlayBGM();
				}
			}
			else
			{
				if (m_soundResource != null)
				{
					Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(m_soundResource, useCallback: true, fadeDurationSec: 0f);
					this.m_soundResource = null;
					this.m_isPlaying = false;
				}
			}
		}
		#endregion public function

		#region private
		private void PlayBGM()
		{
			// m_isPlaying stops a second Play on the same resource. StopBGM clears the flag so the
			// next Setup can play again.
			if (m_isPlaying)
				return;
			m_isPlaying = true;
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play(m_soundResource, null, 0.5f);
		}

		private void StopBGM()
		{
			if (m_soundResource != null)
			{
				Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(m_soundResource, useCallback: true, fadeDurationSec: m_fadeOutDuration);
				this.m_isPlaying = false;
				this.m_soundResource = null;
			}
		}
        #endregion private
    }
}
