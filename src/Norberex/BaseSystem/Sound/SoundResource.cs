/*
 * Holds one audio clip with the category name that SoundSystem uses to choose a channel group. It
 * also holds the playback options loop, delay and no-overlap, which start off. The options can be
 * set through properties or through the chainable SetLoop and SetDelay. Dispose only drops the
 * clip reference, after which isNull is true and SoundSystem.Play returns NO_CHANNEL for this
 * resource.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Sound
{
    public class SoundResource
    {
        private string m_category;
        private AudioClip m_audioClip;
        private bool m_isLoop;
        private float m_delay;
        private bool m_dontOverlap;

        public SoundResource(string categoryName, AudioClip clip)
        {
            m_category = categoryName;
            m_audioClip = clip;
            m_isLoop = false;
            m_delay = 0;
        }

        public string category
        {
            get { return m_category; }
        }
        public AudioClip audioClip
        {
            get { return m_audioClip; }
        }
        public bool isNull
        {
            // SoundSystem.Play and Stop check this and do nothing for a resource whose clip is
            // gone.
            get { return null == m_audioClip; }
        }
        public bool isLoop
        {
            get { return m_isLoop; }
            set { m_isLoop = value; }
        }
        public float delay
        {
            get { return m_delay; }
            set { m_delay = value; }
        }
        public bool dontOverlap
        {
            get { return m_dontOverlap; }
            set { m_dontOverlap = value; }
        }

        public void Dispose()
        {
            m_audioClip = null;
        }

        /// <summary>
        /// Returns this, so calls chain, as in new SoundResource("se",
        /// clip).SetLoop(true).SetDelay(0.5f).
        /// </summary>
        public SoundResource SetLoop(bool _isLoop)
        {
            isLoop = _isLoop;
            return this;
        }

        public SoundResource SetDelay(float _delay)
        {
            delay = _delay;
            return this;
        }
    }
}
