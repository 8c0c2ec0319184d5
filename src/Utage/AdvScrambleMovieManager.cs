using Scramble.Lib.CRIWrapper;
using Norberex.BaseSystem.Sound;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.File;


namespace Utage
{
	/// <summary>
	/// ムービー再生クラス
	/// </summary>
	public  class AdvScrambleMovieManager : MonoBehaviour 
	{
		/// <summary>
		/// ココにアタッチしているムービーを勝手に使う
		/// </summary>
		[SerializeField]
		MovieAttacher m_movie;
		


		/// <summary>
		/// RawImage
		/// </summary>
		[SerializeField]
		RawImage m_movieImage;

		/// <summary>
		/// 再生する動画
		/// </summary>
		/// <param name="moviePath"></param>
		public void Play(string moviePath)
		{
			// ムービープレイヤーを生成
			gameObject.SetActive(true);
            // ssfs対応
            moviePath = ResourceFile.GetFilePath(moviePath);

            // stream再生を行う場合は第二引数を指定
            // 動画再生終了時にCallbackを指定
            m_movie.PlayMovie(moviePath, false, delegate () {
				// The end callback hides this object again, which is why Play activates it first.
				gameObject.SetActive(false);
			});
			// Movies follow the drama BGM volume. It is set after PlayMovie starts, when the
			// player exists.
			m_movie.player.SetVolume(OptionSettings.volumeBgmForDrama);
        }

		/// <summary>
		/// 動画のポーズ
		/// </summary>
		/// <param name="pause"></param>
		public void Pause(bool pause)
		{
			// Pause is ignored when nothing is playing.
			if(m_movie.playing)
			{
				m_movie.PauseMovie(pause);
			}
		}

		/// <summary>
		/// 再生中か
		/// </summary>
		/// <returns></returns>
		public bool IsPlaying()
		{
			return m_movie.playing;
		}
	}
}
