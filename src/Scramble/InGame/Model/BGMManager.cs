/*
 * Picks and plays the looping in-game background track for a normal, mana-bonus or boss mode, plus
 * a victory track, taking track IDs from a sound-set record and letting a title record's sound
 * path replace the normal track. Instances come only from Create, which also reads the fade-out
 * and result-delay times from constant master data. Every track request passes through the private
 * PlayBGM(string), which ignores a request for the track already playing, stops the current track,
 * and records the new name and a playing flag that StopBGM later clears. Result jingles skip this
 * state and go straight through Utility.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// BGM管理クラス
    /// </summary>
    public class BGMManager
    {
        /// <summary>
        /// PlayBGM(Mode) stores the mode and PlayBGM() routes on it; any value other than NORMAL or
        /// MANA_BONUS goes to the boss track.
        /// </summary>
        public enum Mode
        {
            NORMAL,
            MANA_BONUS,
            BOSS,
        }

        /// <summary>
        /// BGMのフェードアウト時間
        /// </summary>
        private float m_fadeOutBGMTime = 0.5f;

        /// <summary>
        /// BGMのフェードアウト時間
        /// </summary>
        public float fadeOutBGMTime { get { return m_fadeOutBGMTime; } }

        /// <summary>
        /// BGMの勝敗リザルト開始ディレイ時間
        /// </summary>
        private float m_delayResultBGMTime = 1f;

        /// <summary>
        /// BGMの勝敗リザルト開始ディレイ時間
        /// </summary>
        public float delayResultBGMTime { get { return m_delayResultBGMTime; } }

        /// <summary>
        /// BGMマスタ
        /// </summary>
        private BgSoundSetRecord m_bgSoundMaster = null;

        /// <summary>
        /// タイトルマスタ
        /// </summary>
        private TitleMasterData m_titleMaster = null;

        /// <summary>
        /// Starts as NORMAL, the enum's first member, until PlayBGM(Mode) sets it.
        /// </summary>
        private Mode m_mode;

        /// <summary>
        /// Set only once a resource was found and played; StopBGM checks it, so stopping twice does
        /// nothing the second time.
        /// </summary>
        private bool m_play;

        /// <summary>
        /// 現在のBGM名
        /// </summary>
        private string m_currentBGMName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private BGMManager()
        {

        }

        /// <summary>
        /// 指定のBGM
        /// </summary>
        public void PlayBGM()
        {
            if (m_mode == Mode.NORMAL)
            {
                PlayNormalBGM();
            }
            else if (m_mode == Mode.MANA_BONUS)
            {
                PlayManaBGM();
            }
            else
            {
                // Any mode not matched above falls here, which for the current enum means BOSS.
                PlayBossBGM();
            }
        }

        public void PlayBGM(Mode mode)
        {
            // The mode is stored before playing so a later parameterless PlayBGM() call returns to
            // the same mode's track.
            m_mode = mode;
            PlayBGM();
        }

        private void PlayNormalBGM()
        {
            var bgmName = m_bgSoundMaster.GetBgmID();
            // A non-empty sound path on the title record takes precedence over the sound set's
            // normal track; with no title record or an empty path the sound-set ID is used.
            if (m_titleMaster != null)
            {
                if (!string.IsNullOrEmpty(m_titleMaster.sound_file_path))
                {
                    bgmName = m_titleMaster.sound_file_path;
                }
            }

            PlayBGM(bgmName);
        }

        private void PlayManaBGM()
        {
            PlayBGM(m_bgSoundMaster.GetManaBonusBgmID());
        }

        private void PlayBossBGM()
        {
            PlayBGM(m_bgSoundMaster.GetBossBgmID());
        }

        public void PlayWinBGM()
        {
            PlayBGM(m_bgSoundMaster.GetWinBgmID());
        }

        /// <summary>
        /// 指定のBGM
        /// </summary>
        /// <param name="bgmName">BGM名</param>
        private void PlayBGM(string bgmName)
        {
            // Asking again for the track already playing leaves the loop running instead of
            // restarting it. After StopBGM the name is empty, so any named request passes this
            // check.
            if (m_currentBGMName == bgmName)
            {
                return;
            }
            if (m_play)
            {
                StopBGM();
            }

            SoundResource resBGM = SoundNameList.GetBGMResource(bgmName);
            // When no resource matches the name nothing plays; any earlier track has already been
            // stopped and its name and flag cleared by StopBGM.
            if (resBGM != null)
            {
                resBGM.isLoop = true;
                SoundSystem.instance.Play(resBGM, null, 0f);
                m_currentBGMName = bgmName;
                m_play = true;
            }
        }

        /// <summary>
        /// BGM停止
        /// </summary>
        public void StopBGM(float duration = 0)
        {
            if (!m_play)
            {
                return;
            }
            m_play = false;

            SoundSystem.instance.Stop(SoundNameList.GetBGMResource(m_currentBGMName), true, duration);
            // Cleared so that a later request for the same track is not skipped by the same-name
            // check in PlayBGM(string).
            m_currentBGMName = string.Empty;
        }

        /// <summary>
        /// リザルトME開始
        /// </summary>
        public void PlayWinME(float delay = 0)
        {
            // Plays through Utility without touching m_currentBGMName or m_play, so StopBGM does
            // not stop it; StopResultME does.
            Utility.PlayBGM(SoundNameList.BGM.BGM_17_RESULT_WIN, delay);
        }

        /// <summary>
        /// リザルトME開始
        /// </summary>
        public void PlayLoseME(float delay = 0)
        {
            Utility.PlayBGM(SoundNameList.BGM.BGM_18_RESULT_LOSE, delay);
        }

        /// <summary>
        /// リザルトME停止
        /// </summary>
        public void StopResultME()
        {
            // Both jingles are stopped whichever one played, each fading over the configured
            // fade-out time.
            Utility.StopBGM(SoundNameList.BGM.BGM_17_RESULT_WIN, m_fadeOutBGMTime);
            Utility.StopBGM(SoundNameList.BGM.BGM_18_RESULT_LOSE, m_fadeOutBGMTime);
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static BGMManager Create(BgSoundSetRecord bgSoundRecord, TitleMasterData titleRecord)
        {
            // The field defaults of 0.5 and 1 are replaced here by the constant master values.
            BGMManager bgmManager = new BGMManager();
            bgmManager.m_bgSoundMaster = bgSoundRecord;
            bgmManager.m_titleMaster = titleRecord;
            bgmManager.m_fadeOutBGMTime = ConstantMasterData.GetFloat("ingame_fade_bgm_time");
            bgmManager.m_delayResultBGMTime = ConstantMasterData.GetFloat("ingame_delay_result_bgm_time");
            return bgmManager;
        }

        public int GetStartLordVoiceId()
        {
            return m_bgSoundMaster.GetStartLordVoiceId();
        }
    }
}
