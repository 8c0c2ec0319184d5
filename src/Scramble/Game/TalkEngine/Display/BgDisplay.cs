/*
 * Shows the scene background as either a movie or a sprite. Choosing an image or a fill
 * deactivates the movie object. StartMovie activates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;

namespace Scramble.Game.TalkEngine.Display
{
    public class BgDisplay : MonoBehaviour
    {
        public delegate void OnFinishCallback();

        [SerializeField]
        private MovieAttacher m_movie;

        [SerializeField]
        private Image m_image;

        /// <summary>
        /// The file name is turned into a path through ResourceFile.GetFilePath before playback.
        /// </summary>
        public void StartMovie(string filename, bool isLoop, MovieAttacher.OnFinishedCallback callback = null)
        {
            m_movie.gameObject.SetActive(true);
            m_movie.PlayMovie(ResourceFile.GetFilePath(filename), isLoop, isLoop ? null : callback);
            // A looping movie gets no finish callback, so the callback runs at once instead; a
            // one-shot movie hands it to the player.
            if (isLoop && callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The callback runs synchronously once the sprite is shown.
        /// </summary>
        public void SetBgImage(Sprite sprite, string type, string param, OnFinishCallback callback = null)
        {
            m_movie.gameObject.SetActive(false);

            m_image.enabled = false;
            m_image.sprite = sprite;
            m_image.color = Color.white;
            m_image.enabled = true;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// With no sprite, the Image draws a plain rectangle in the given colour; CrossFadeAlpha
        /// fades towards full alpha over durationSec and ignores the time scale.
        /// </summary>
        public void SetBgFill(Color color, float durationSec)
        {
            m_movie.gameObject.SetActive(false);
            m_image.sprite = null;
            m_image.color = color;
            m_image.CrossFadeAlpha(1f, durationSec, true);
        }

        private void Start()
        {
        }
    }
}
