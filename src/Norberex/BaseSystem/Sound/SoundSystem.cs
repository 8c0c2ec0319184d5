/*
 * A singleton MonoBehaviour that, in Start, finds every SoundChannelGroup among its children,
 * calls CreateChannels on each with the serialized sample channel, and indexes the groups by
 * category name. Play, Stop and the volume methods use a category to find the group and pass the
 * call on to it. An unknown category makes the dictionary throw KeyNotFoundException, except in
 * Play, which checks ContainsKey first. Volume has two layers: a master volume pushed to every
 * group, and per-category volumes; the setters for "bgm", "se" and "voice" expect groups with
 * those names. Settings round-trip through the text built by ToSettingString and read by
 * SetWithString.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Norberex.BaseSystem.Sound
{
    public class SoundSystem : MonoBehaviour
    {
        /// <summary>
        /// Upper bound that SetBGMVolume, SetSEVolume and SetVoiceVolume clamp to; no lower bound
        /// is applied anywhere.
        /// </summary>
        public const int MAX_VOLUME = 100;

        /// <summary>
        /// Returned by Play instead of a channel id when no sound was started.
        /// </summary>
        public const int NO_CHANNEL = -1;

        public delegate void OnSoundEndCallback();

        private static SoundSystem m_instance;

        [SerializeField]
        private SoundChannel m_sampleChannel;
        private Dictionary<string, SoundChannelGroup> m_channelGroupList;

        private int m_masterVolume;

        /// <summary>
        /// Defaults for the category volumes; Start pushes them to the groups through
        /// ResetGroupVolume.
        /// </summary>
        private int m_bgmVolume = 45;
        private int m_seVolume = 50;
        private int m_voiceVolume = 75;

        public static SoundSystem instance
        {
            get { return m_instance; }
        }

        public int masterVolume
        {
            get { return m_masterVolume; }
        }
        public int bgmVolume
        {
            get { return m_bgmVolume; }
            set { m_bgmVolume = value; }
        }
        public int seVolume
        {
            get { return m_seVolume; }
            set { m_seVolume = value; }
        }
        public int voiceVolume
        {
            get { return m_voiceVolume; }
            set { m_voiceVolume = value; }
        }

        /// <summary>
        /// Returns the id the category group gives for the started sound, or NO_CHANNEL for a null
        /// or disposed resource, an unknown category or a repeated bgm.
        /// </summary>
        public int Play(SoundResource res, OnSoundEndCallback callback = null, float fadeDurationSec = 0)
        {
            if (null == res || res.isNull)
            {
                return NO_CHANNEL;
            }
            if(m_channelGroupList.ContainsKey(res.category))
            {
                // Only one bgm plays at a time. A different track first stops the current one with
                // a one second fade. The same resource again, compared by reference, starts
                // nothing while the group still plays.
                if (res.category == "bgm")
                {
                    // Example: with track A playing, passing A again gives NO_CHANNEL. Passing B,
                    // or passing A after the group has gone silent, stops the group and starts the
                    // new one.
                    if (res != GetPlayingBGM() || GetGroupPlayingCount("bgm") == 0)
                    {
                        StopGroup("bgm", true, 1.0f);
                        return m_channelGroupList[res.category].Play(res, callback, fadeDurationSec);
                    }
                    return NO_CHANNEL;
                }
                else
                {
                    return m_channelGroupList[res.category].Play(res, callback, fadeDurationSec);
                }
            }
            return NO_CHANNEL;
        }

        /// <summary>
        /// The id is the value Play returned for this category; the group decides how useCallback
        /// and the fade apply.
        /// </summary>
        public void Stop(string category, int id, bool useCallback = true, float fadeDurationSec = 0)
        {
            m_channelGroupList[category].Stop(id, useCallback, fadeDurationSec);
        }

        public void Stop(SoundResource res, bool useCallback = true, float fadeDurationSec = 0)
        {
            if (null == res || res.isNull)
            {
                return;
            }
            m_channelGroupList[res.category].Stop(res, useCallback, fadeDurationSec);
        }

        public void StopGroup(string category, bool useCallback = true, float fadeDurationSec = 0)
        {
            m_channelGroupList[category].StopAll(useCallback, fadeDurationSec);
        }

        public void StopAll(bool useCallback = true, float fadeDurationSec = 0)
        {
            foreach(var iter in m_channelGroupList)
            {
                iter.Value.StopAll(useCallback, fadeDurationSec);
            }
        }

        public int GetGroupPlayingCount(string category)
        {
            return m_channelGroupList[category].playingCount;
        }

        public SoundResource GetPlayingBGM()
        {
            return m_channelGroupList["bgm"].PlayingBGM;
        }

        /// <summary>
        /// Stores the value without clamping and forwards the same value to every group.
        /// </summary>
        public void SetMasterVolume(int volume)
        {
            m_masterVolume = volume;
            foreach (var group in m_channelGroupList)
            {
                group.Value.SetMasterVolume(volume);
            }
        }
        public void SetGroupVolume(string category, int volume)
        {
            m_channelGroupList[category].SetGroupVolume(volume);
        }
        public void SetVolume(string category, int id, int volume, float fadeDurationSec = 0)
        {
            m_channelGroupList[category].SetVolume(id, volume, fadeDurationSec);
        }
        public int GetGroupVolume(string category)
        {
            return m_channelGroupList[category].volume;
        }

        /// <summary>
        /// Only values above MAX_VOLUME are clamped, so 130 becomes 100 while -5 goes to the group
        /// unchanged. The clamped value is stored so that ResetGroupVolume can apply it again.
        /// </summary>
        public void SetBGMVolume(int volume)
        {
            if (volume > MAX_VOLUME)
            {
                volume = MAX_VOLUME;
            }
            m_bgmVolume = volume;
            m_channelGroupList["bgm"].SetGroupVolume(volume);
        }
        public void SetSEVolume(int volume)
        {
            if (volume > MAX_VOLUME)
            {
                volume = MAX_VOLUME;
            }
            m_seVolume = volume;
            m_channelGroupList["se"].SetGroupVolume(volume);
        }
        public void SetVoiceVolume(int volume)
        {
            if (volume > MAX_VOLUME)
            {
                volume = MAX_VOLUME;
            }
            m_voiceVolume = volume;
            m_channelGroupList["voice"].SetGroupVolume(volume);
        }

        /// <summary>
        /// Sends each stored category volume through its setter, so each one is clamped and pushed
        /// to its group again. Start calls this after the groups are registered.
        /// </summary>
        public void ResetGroupVolume()
        {
            SetVoiceVolume(voiceVolume);
            SetSEVolume(seVolume);
            SetBGMVolume(bgmVolume);
        }

        /// <summary>
        /// Example: master 50 and groups bgm and se reporting 45 and 50 give
        /// "volume:{master=50,bgm=45,se=50}". The group entries follow dictionary enumeration
        /// order.
        /// </summary>
        public string ToSettingString()
        {
            string settings = "volume:{master=" + m_masterVolume;
            foreach (var channel in m_channelGroupList)
            {
                settings += "," + channel.Key + "=" + channel.Value.volume;
            }
            settings += "}";

            return settings;
        }

        /// <summary>
        /// Each "name:{...}" block is matched separately: group 1 is the name and group 2 is the
        /// text inside the braces. Only a block named "volume" is acted on; others are ignored.
        /// </summary>
        public void SetWithString(string setting)
        {
            Regex regex = new Regex(@"([^:]+):{([^}]+)}");
            MatchCollection mc = regex.Matches(setting);
            foreach (Match match in mc)
            {
                switch (match.Groups[1].Value)
                {
                    case "volume":
                        SetVolumeString(match.Groups[2].Value);
                        break;
                }
            }

        }
        /// <summary>
        /// Example: "master=50,bgm=45" sets the master volume to 50, then the bgm group volume to
        /// 45. An entry without "=" throws IndexOutOfRangeException and a non-integer value throws
        /// FormatException.
        /// </summary>
        private void SetVolumeString(string volumeString)
        {
            string[] volumes = volumeString.Split(',');

            foreach(var vol in volumes)
            {
                // 必ずkey=valueで処理.
                string[] vs = vol.Split('=');
                if("master" == vs[0])
                {
                    // マスターのみ特別処理.
                    SetMasterVolume(int.Parse(vs[1]));
                }
                else
                {
                    // Goes straight to the group, so m_bgmVolume and its siblings keep their old
                    // values, and a later ResetGroupVolume puts those back.
                    SetGroupVolume(vs[0], int.Parse(vs[1]));
                }
            }
        }

        /// <summary>
        /// A second instance reports the error and returns before registering, so its group
        /// dictionary stays null.
        /// </summary>
        void Start()
        {
            if (null != m_instance)
            {
                // インスタンスが複数存在.
                SingletonError.MultipleError(this, true);
                return;
            }
            // Keeps the sound object alive across scene loads.
            DontDestroyOnLoad(this);
            m_instance = this;

            m_masterVolume = 50;

            m_channelGroupList = new Dictionary<string, SoundChannelGroup>();
            foreach (var group in gameObject.GetComponentsInChildren<SoundChannelGroup>())
            {
                group.CreateChannels(m_sampleChannel);
                // マスターボリュームの初期化.
                group.SetVolume(m_masterVolume, 50);

                // A later child with the same categoryName replaces an earlier one in the
                // dictionary.
                m_channelGroupList[group.categoryName] = group;
            }

            ResetGroupVolume();
        }

        /// <summary>
        /// Clears the static only for the registered instance, so destroying a rejected duplicate
        /// leaves the singleton in place.
        /// </summary>
        void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }
    }
}
