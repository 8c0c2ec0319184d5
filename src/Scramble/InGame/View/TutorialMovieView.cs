using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Model;
using Scramble.Lib.File;

using CriMana;

namespace Scramble.InGame.View
{
	/// <summary>
	/// Tutorial movie view.
	/// </summary>
	public class TutorialMovieView : MonoBehaviour
	{
		[SerializeField]
		private Scramble.Lib.CRIWrapper.MovieAttacher m_movie;
		[SerializeField]
		private RawImage m_movieImage;

		private bool m_requestSizeChange = false;

		private void Update() {
			if(m_requestSizeChange) {
				// movieInfo is null until the player has it, so the resize is retried each frame.
				MovieInfo info = m_movie.player.movieInfo;
				if(info != null) {
					var r = transform as RectTransform;
					r.sizeDelta = new Vector2(info.width, info.height);

					m_requestSizeChange = false;
				}
			}
		}

		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="pos">Position.</param>
		public void SetPos(Vector3 pos) {
			var r = transform as RectTransform;
			r.anchoredPosition = pos;
		}


		/// <summary>
		/// Sets the size.
		/// </summary>
		/// <param name="size">Size.</param>
		public void SetSize(Vector2 size) {
			var r = transform as RectTransform;
			r.sizeDelta = size;
		}

		/// <summary>
		/// Play the specified moviePath.
		/// </summary>
		/// <param name="moviePath">Movie path.</param>
		/// <param name="originalSize">If set to <c>true</c> original size.</param>
		public void Play(string moviePath, bool originalSize = false) {
			gameObject.SetActive(true);
			// The given path is resolved through ResourceFile before playback.
			moviePath = ResourceFile.GetFilePath(moviePath);
			m_movie.PlayMovie(
				moviePath, 
				false,
				()=> {
					// The view hides itself when playback ends.
					this.gameObject.SetActive(false);
				}
			);
			// When true, the view is resized to the movie's pixel width and height once they are
			// known.
			m_requestSizeChange = originalSize;
		}

		/// <summary>
		/// Determines whether this instance is playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
		public bool IsPlaying() {
			return m_movie.playing;
		}


	}
}
