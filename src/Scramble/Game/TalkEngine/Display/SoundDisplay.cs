/*
 * Plays sound effects, background music and voices through the SoundSystem singleton. Looping
 * effects are tracked by caller channel, each mapped to the id returned by SoundSystem.Play, so
 * they can be stopped later. The id of the last music track is kept for volume changes. Awake must
 * run before PlaySe or StopSe, because it creates the loop dictionary.
 */
using System;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Display
{
    public class SoundDisplay : MonoBehaviour
    {
        private Dictionary<int, int> m_loopSe;

        private int m_currentBgmChannel = -1;

        private SoundSystem m_sound
        {
            get { return SoundSystem.instance; }
        }

        /// <summary>
        /// A null resource plays nothing and returns -1; otherwise the loop flag is written onto
        /// the resource itself before playing.
        /// </summary>
        private int Play(SoundResource sr, bool loop, SoundSystem.OnSoundEndCallback onEnd = null)
        {
            if (null == sr)
            {
                return -1;
            }

            sr.isLoop = loop;
            return m_sound.Play(sr, onEnd);
        }

        /// <summary>
        /// One-shot effects are not recorded, so StopSe cannot stop them.
        /// </summary>
        public void PlaySe(SoundResource sr, int channel, bool loop)
        {
            var mgmtId = Play(sr, loop);
            if (!loop)
            {
                return;
            }

            // A new loop on a busy channel stops the earlier loop before taking over its id.
            if (m_loopSe.ContainsKey(channel))
            {
                m_sound.Stop("se", m_loopSe[channel]);
                m_loopSe[channel] = mgmtId;
            }
            else
            {
                m_loopSe.Add(channel, mgmtId);
            }
        }

        public void StopSe(int channel)
        {
            if (m_loopSe.ContainsKey(channel))
            {
                m_sound.Stop("se", m_loopSe[channel]);
                m_loopSe.Remove(channel);
            }
        }

        /// <summary>
        /// Keeps only the newest id; StopBgm does not reset it, so BgmVolume still targets that id
        /// after a stop.
        /// </summary>
        public void PlayBgm(SoundResource sr)
        {
            m_currentBgmChannel = Play(sr, true);
        }

        public void StopBgm()
        {
            m_sound.StopGroup("bgm");
        }

        public void BgmVolume(int volume, float durationSec)
        {
            if (m_currentBgmChannel == -1)
            {
                return;
            }

            m_sound.SetVolume("bgm", m_currentBgmChannel, volume, durationSec);
        }

        /// <summary>
        /// The wrapper lets onEnd be null; the returned id is not kept.
        /// </summary>
        public void PlayVoice(SoundResource sr, Action onEnd)
        {
            Play(sr, false, () =>
            {
                if (null == onEnd)
                {
                    return;
                }

                onEnd();
            });
        }

        private void Awake()
        {
            m_loopSe = new Dictionary<int, int>();
        }

        private void Start()
        {
        }
    }
}
