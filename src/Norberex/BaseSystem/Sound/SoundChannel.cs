/*
 * Plays one sound through a single AudioSource, as a slot owned by a SoundChannelGroup, with the
 * GameObject's active state marking the slot busy. Play activates the object and starts the clip.
 * Stop, or Update noticing that the source has stopped, runs the end callback and releases the
 * slot; that tells the group to recount and deactivates the object. The source volume is the input
 * volume times volumeRate, and fades are coroutines that lerp over Time.time and set the volume
 * each frame.
 */
using UnityEngine;
using System.Collections;

namespace Norberex.BaseSystem.Sound
{
    /// <summary>
    /// サウンドの再生、停止を行うチャンネルクラス
    /// </summary>
    public class SoundChannel : MonoBehaviour
    {
        public enum SOUND_STATUS
        {
            NODATA = 0,     //サウンドデータ無し
            CONFLICTED,     //再生中のため再生できない
            PLAY            //再生開始
        }

        /// <summary>
        /// SetCallback puts an empty delegate in place of null, so this is never null while the
        /// channel plays; ReleaseChannel clears it.
        /// </summary>
        private SoundSystem.OnSoundEndCallback m_onSoundEnd;
        [SerializeField]
        private AudioSource m_source;
        private SoundResource m_playingResource;
        private SoundChannelGroup m_parent;
        /// <summary>
        /// Base volume from the last SetVolume call, kept so the volumeRate setter can reapply it.
        /// </summary>
        private float m_inputVolume;
        private float m_volumeRate = 1f;

        public SoundResource PlayingResource
        {
            get
            {
                return m_playingResource;
            }
        }

        private bool isPause
        {
            get
            {
                // Always false, so Update treats any frame where the source is not playing as the
                // end of the sound.
                return false;
            }
        }
        public bool isPlaying
        {
            get
            {
                return m_source.isPlaying;
            }
        }

        /// <summary>音量割合((0 ~ 1))</summary>
        public float volumeRate
        {
            get
            {
                return m_volumeRate;
            }
            set
            {
                // Clamped to 0..1, so 1.5 becomes 1, and applied at once without a fade.
                m_volumeRate = Mathf.Clamp01(value);
                SetVolume(m_inputVolume);
            }
        }

        /// <summary>
        /// 音声を再生します
        /// </summary>
        /// <param name="res">再生するサウンド</param>
        /// <param name="callback">サウンドフィニッシュ時の処置</param>
        /// <param name="fadeDurationSec">フェードイン時間(sec)</param>
        public SOUND_STATUS Play(SoundResource res, SoundSystem.OnSoundEndCallback callback = null, float fadeDurationSec = 0f )
        {
            // Only a bgm resource already playing on this channel is refused; any other request
            // replaces what the channel was playing.
            if (res.category == "bgm" && this.m_playingResource == res)
            {
                return SOUND_STATUS.CONFLICTED;
            }

            // Activating first marks the channel busy for the group and lets Update run.
            gameObject.SetActive(true);
            m_playingResource = res;
            m_source.clip = res.audioClip;
            m_source.loop = res.isLoop;
            // Resets any rate set by an earlier SoundChannelGroup.SetVolume(id, ...) call.
            m_volumeRate = 1f;
            SetCallback(callback);

            // フェードを利用して再生する場合
            if (0f < fadeDurationSec)
            {
                // The fade-in target is the volume the source already had, and the fade starts
                // from 0. Fade time counts from this call, so it overlaps res.delay.
                float to = m_source.volume;
                m_source.volume = 0;
                m_source.PlayDelayed(res.delay);

                StartCoroutine(this.FadeOut(to, fadeDurationSec, ()=>{}));
            }
            else
            {
                m_source.PlayDelayed(res.delay);
            }
            return SOUND_STATUS.PLAY;
        }

        /// <summary>
        /// 再生し始めたState以外のStateで音を停止する場合使用
        /// </summary>
        public void Stop(bool useCallback = true, float fadeDurationSec = 0f )
        {
            // フェードを建てて Stop を行う場合
            if (0f < fadeDurationSec)
            {
                // The source keeps playing during the fade, so Update does not release the channel
                // early; StopSound runs after the volume reaches 0.
                StartCoroutine(this.FadeOut(0f, fadeDurationSec, ()=>
                {
                    this.StopSound(useCallback);
                }));
            }
            else
            {
                this.StopSound(useCallback);
            }
        }

        /// <summary>
        /// 音量を設定します
        /// </summary>
        public void SetVolume(float volume, float fadeDurationSec = 0f )
        {
            m_inputVolume = volume;

            // A fade needs an active GameObject, since Unity cannot start a coroutine on an
            // inactive one; otherwise the volume is set at once.
            if(0f < fadeDurationSec && this.gameObject.activeSelf )
            {
                StartCoroutine(this.FadeOut(volume, fadeDurationSec, ()=>
                {
                    // Each fade step calls SetVolume and overwrites m_inputVolume with that step's
                    // value. Lerp clamps its factor, so the last step lands on the target before
                    // this final write.
                    m_source.volume = volume * m_volumeRate;
                }));
            }
            else
            {
                m_source.volume = volume * m_volumeRate;
            }
        }

        public bool isUsingResource(SoundResource res)
        {
            return m_playingResource == res;
        }

        public void InitChannel(string name, SoundChannelGroup parent)
        {
            gameObject.name = name;
            m_parent = parent;
            transform.SetParent(parent.transform);
        }
        public AudioSource GetAudioSource()
        {
            return m_source;
        }

        /// <summary>
        /// Used for fades in both directions. It lerps from the source's current volume to the
        /// target over Time.time, then runs the callback. Example: from 0.8 to 0 over 2 s gives 0.6
        /// after 0.5 s.
        /// </summary>
        private IEnumerator FadeOut(float to, float fadeDurationSec, System.Action callback)
        {
            var from        = m_source.volume;
            float startTime = 0;
            float currentTime = 0;

            startTime     = Time.time;

            while (currentTime < fadeDurationSec)
            {
                currentTime = Time.time - startTime;
                var rate    = currentTime / fadeDurationSec;
                
                var vol = Mathf.Lerp(from, to, rate);
                this.SetVolume(vol);
                yield return null;
            }

            // フェードが終了した時点でコールバックを呼ぶ
            if (null != callback)
            {
                callback();
            }
        }

        private void StopSound(bool useCallback = true)
        {
            // Clearing the clip also takes this channel out of the group's dontOverlap check.
            m_source.Stop();
            m_source.clip = null;
            if (useCallback)
            {
                // The end callback runs before the slot is released.
                m_onSoundEnd();
            }

            this.ReleaseChannel();
        }

        private void SetCallback(SoundSystem.OnSoundEndCallback callback)
        {
            if(null == callback)
            {
                m_onSoundEnd = new SoundSystem.OnSoundEndCallback(()=>{});
            }
            else 
            {
                m_onSoundEnd = callback;
            }
        }

        private void ReleaseChannel()
        {
            // The group lowers its playing count and recomputes volumes before this object is
            // deactivated.
            m_parent.ReleaseChannel();
            m_playingResource = null;
            m_onSoundEnd = null;
            this.gameObject.SetActive(false);
        }

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
            // Update runs only while the channel is active. Once the source stops playing, for
            // example when a non-looping clip ends, the callback runs and the slot is freed.
            if (isPlaying)
            {
            }
            else if (!isPause)
            {
                m_onSoundEnd();
                ReleaseChannel();
            }
        }
    }
}
