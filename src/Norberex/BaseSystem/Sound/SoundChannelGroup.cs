/*
 * Manages a fixed pool of SoundChannel copies for one sound category and spreads the volume across
 * them. CreateChannels must run before any other call, since it builds the channel array and the
 * ring of exempt channel indexes. Play picks the first inactive channel, counts it as playing and
 * recomputes volumes; channels report back through ReleaseChannel when they end. UpdateVolume
 * scales every channel by a factor that falls as more sounds play, except channels whose index is
 * in the ring, which keep the full group volume.
 */
using UnityEngine;
using System.Linq;

namespace Norberex.BaseSystem.Sound
{
    public class SoundChannelGroup : MonoBehaviour
    {
        [SerializeField, Tooltip("分類名")]
        private string m_categoryName;
        /// <summary>
        /// Pool size; CreateChannels makes exactly this many channels.
        /// </summary>
        [SerializeField, Tooltip("同時発音数")]
        private int m_channels;
        /// <summary>
        /// Size of the ring of recently started channels that UpdateVolume exempts from the crowd
        /// reduction.
        /// </summary>
        [SerializeField, Tooltip("同時発音時のボリューム調整無視チャンネル数")]
        private int m_ignoreAutoVolumeChannels = 1;

        private SoundChannel[] m_channelList;

        /// <summary>
        /// Master and group volumes are integers scaled so that 100 and 100 give a base volume of
        /// 1.0: base = master × group / 10000.
        /// </summary>
        private int m_masterVolume;
        private int m_volume;
        /// <summary>
        /// Ring of channel indexes, with -1 for an empty slot; m_ignoreAutoVolumeIdsIndex is the
        /// slot written last.
        /// </summary>
        private int[] m_ignoreAutoVolumeIds;
        private int m_ignoreAutoVolumeIdsIndex;
        /// <summary>
        /// Incremented by Play for each started sound and decremented by ReleaseChannel when a
        /// channel ends or is stopped.
        /// </summary>
        private int m_playingCount;
        private SoundResource m_PlayingBGM;

        public string categoryName
        {
            get
            {
                return m_categoryName;
            }
        }
        public int volume
        {
            get
            {
                return m_volume;
            }
        }
        public int playingCount
        {
            get
            {
                return m_playingCount;
            }
        }

        public SoundResource PlayingBGM
        {
            get { return this.m_PlayingBGM; }
        }

        public void CreateChannels(SoundChannel sample)
        {
            m_channelList = new SoundChannel[m_channels];

            for (int i = 0; i < m_channels; i++)
            {
                // Each copy is parented under this group and named by its index, e.g. index 7
                // becomes "channel_0007".
                SoundChannel channel = Object.Instantiate<SoundChannel>(sample);
                channel.InitChannel(string.Format("channel_{0:D4}", i), this);
                m_channelList[i] = channel;
            }

            // The ring starts empty with its cursor at slot 0, and the playing count starts at
            // zero.
            m_ignoreAutoVolumeIds = new int[m_ignoreAutoVolumeChannels];
            for (int i = 0; i < m_ignoreAutoVolumeIds.Length; ++i)
            {
                m_ignoreAutoVolumeIds[i] = -1;
            }
            m_ignoreAutoVolumeIdsIndex = 0;
            m_playingCount = 0;
        }

        /// <summary>
        /// 内部チャンネル単位で音量を設定します
        /// </summary>
        public void SetVolume(int id, int volumePer, float fadeDurationSec = 0f )
        {
            float vol;
            // Uses the base volume without the crowd factor. volumePer is a percentage clamped to
            // 0..1, so 50 gives a rate of 0.5. Setting volumeRate already reapplies the old
            // volume, and the next line sets the new one with an optional fade.
            vol = m_masterVolume * m_volume / 10000f;
            m_channelList[id].volumeRate = Mathf.Clamp01(volumePer / 100f);
            m_channelList[id].SetVolume(vol, fadeDurationSec );
        }

        /// <summary>
        /// 内部音量を設定します
        /// </summary>
        public void SetGroupVolume(int volume)
        {
            m_volume = volume;
            UpdateVolume();
        }

        /// <summary>
        /// 共通音量と内部音量を設定します
        /// </summary>
        /// <param name="masterVolume"></param>
        /// <param name="groupVolume"></param>
        public void SetVolume(int masterVolume, int groupVolume)
        {
            m_masterVolume = masterVolume;
            m_volume = groupVolume;
            UpdateVolume();
        }

        public void SetMasterVolume(int volume)
        {
            m_masterVolume = volume;
            UpdateVolume();
        }

        /// <summary>
        /// 空いているチャンネルでサウンドを再生します
        /// </summary>
        /// <param name="res"></param>
        /// <param name="callback"></param>
        /// <param name="fadeDurationSec"></param>
        public int Play(SoundResource res, SoundSystem.OnSoundEndCallback callback = null, float fadeDurationSec = 0f )
        {
            // A dontOverlap resource is refused with -1 when any active channel holds a clip with
            // the same name.
            for (int i = 0; i < m_channelList.Length; ++i)
            {
                SoundChannel ch = m_channelList[i];

                // dontOverlapのSEは同時に再生できない仕様
                if (ch.isActiveAndEnabled && ch.GetAudioSource().clip != null && ch.GetAudioSource().clip.name != null && res.dontOverlap == true && ch.GetAudioSource().clip.name == res.audioClip.name)
                {
                    return -1;
                }
            }

            for (int i = 0; i < m_channelList.Length; ++i)
            {
                SoundChannel ch = m_channelList[i];

                // An inactive channel is free; the first one in array order is used.
                if (!ch.isActiveAndEnabled)
                {
                    // 再生数が変化したのでインクリメントしておく
                    m_playingCount++;

                    // 再生処理
                    ch.Play(res, callback, fadeDurationSec);

                    // 音量調整を無視する場合
                    if (m_ignoreAutoVolumeIds[m_ignoreAutoVolumeIdsIndex] != -1)
                    {
                        // The cursor moves to the next slot when the current slot is empty or
                        // holds a channel playing a different resource, then wraps. With a ring of
                        // 2 that starts empty, a sound on channel 0 fills slot 1, and a different
                        // sound on channel 1 then fills slot 0. A repeat of the same resource
                        // overwrites the current slot instead. With a ring of 1 the cursor always
                        // ends at 0, so the slot holds the latest channel.
                        var beforeSound = m_channelList[m_ignoreAutoVolumeIds[m_ignoreAutoVolumeIdsIndex]].PlayingResource;
                        if (beforeSound != res)
                        {
                            ++m_ignoreAutoVolumeIdsIndex;
                        }
                    }
                    else
                    {
                        ++m_ignoreAutoVolumeIdsIndex;
                    }
                    if (m_ignoreAutoVolumeIdsIndex >= m_ignoreAutoVolumeChannels)
                    {
                        m_ignoreAutoVolumeIdsIndex = 0;
                    }
                    m_ignoreAutoVolumeIds[m_ignoreAutoVolumeIdsIndex] = i;

                    // 音量更新
                    UpdateVolume();

                    // The bgm resource is remembered for PlayingBGM.
                    if (res.category == "bgm")
                    {
                        m_PlayingBGM = res;
                    }

                    return i;
                }
            }

            // 空いているチャンネルがなかったので再生できない
            return -1;
        }

        //fadeDurationSec<sec>でフェードアウトして停止する
        public void Stop(int id, bool useCallback = true, float fadeDurationSec = 0f )
        {
            // Stops one channel by the index that Play returned.
            m_channelList[id].Stop(useCallback, fadeDurationSec );
        }
        public void Stop(SoundResource res, bool useCallback = true, float fadeDurationSec = 0f)
        {
            for (int i = 0; i < m_channelList.Length; ++i)
            {
                SoundChannel ch = m_channelList[i];
                if (ch.isUsingResource(res))
                {
                    ch.Stop(useCallback, fadeDurationSec);
                }
            }
        }
        public void StopAll(bool useCallback = true, float fadeDurationSec = 0f)
        {
            for (int i = 0; i < m_channelList.Length; ++i)
            {
                SoundChannel ch = m_channelList[i];
                // Only active channels are stopped, so free channels run no callback.
                if (ch.isActiveAndEnabled)
                {
                    ch.Stop(useCallback, fadeDurationSec);
                }
            }
        }

        public void ReleaseChannel()
        {
            // Called by a channel as it is released; volumes are recomputed for the smaller count.
            m_playingCount--;
            UpdateVolume();
        }
        private void UpdateVolume()
        {
            // Example: master 80 and group 50 give 0.4. With 3 sounds playing the factor is 0.6,
            // so channels outside the ring get 0.24 and ring channels get 0.4. Six or more sounds
            // use 0.2.
            float vol = m_masterVolume * m_volume / 10000f;
            float mul = 1f;
            switch (m_playingCount)
            {
                case 0:
                    mul = 1f;
                    break;
                case 1:
                    mul = 1f;
                    break;
                case 2:
                    mul = 0.8f;
                    break;
                case 3:
                    mul = 0.6f;
                    break;
                case 4:
                    mul = 0.4f;
                    break;
                case 5:
                    mul = 0.3f;
                    break;
                default:
                    mul = 0.2f;
                    break;
            }

            for( int i = 0; i < m_channelList.Length; ++i )
            {
                // Every channel is set, whether active or not, and without a fade; each channel's
                // own volumeRate still multiplies the value.
                if (m_ignoreAutoVolumeIds.Contains(i))
                {
                    m_channelList[i].SetVolume(vol, 0f);
                }
                else
                {
                    m_channelList[i].SetVolume(vol * mul, 0f);
                }
            }
        }
    }
}
