/*
 * Static store for the option settings. It loads them from and saves them to local storage as JSON
 * under one key, and it turns the 0–10 volume points into engine values. LoadOrCreateDefault must
 * run before Data or any derived property is read, because m_data starts out null. The ForSound
 * properties scale the points to 0–100 for the sound system's groups. The ForDrama properties map
 * them to a 0–1 ratio that passes through a per-channel default at point 5. SetImageQuality hands
 * the stored quality number on to QualitySettings.
 */
using UnityEngine;

using Norberex.BaseSystem.Sound;
using Scramble.Game.LocalSetting;

/// <summary>
/// オプション設定
/// </summary>
public class OptionSettings
{
    //設定データ定義
    [System.Serializable]
    public class StrageSaveDataOption
    {
        //音量ポイント最大
        public const int MAX_VOLUME_POINT   = 10;

        public bool m_upgradeEffectCut;
        public bool m_battleEffectCut;
        public bool m_pushInfo;
        public bool m_pushStamina;
        public bool m_tapToSummon;
        public bool m_playModeActive;
        public bool m_cardInfoVisible;

        public int m_volumeBgm;
        public int m_volumeSe;
        public int m_volumeVoice;
        public int m_imageQuality;

        /// <summary>
        /// Used only when nothing is saved yet; the push and display flags start on, and the two
        /// effect-cut flags start off.
        /// </summary>
        public StrageSaveDataOption(int defaultVolume, int defaultImageQuality)
        {
            m_upgradeEffectCut = false;
            m_battleEffectCut = false;
            m_pushInfo = true;
            m_pushStamina = true;
            m_tapToSummon = true;
            m_playModeActive = true;
            m_cardInfoVisible = true;

            m_volumeBgm = defaultVolume;
            m_volumeSe = defaultVolume;
            m_volumeVoice = defaultVolume;
            m_imageQuality = defaultImageQuality;
        }
    }

    //ストレージに保存するときのキー
    private const string            STRAGE_DATA_KEY         = "OPTION";

    //デフォルト時の音ボリューム
    private const int               DEFAULT_VOLUME_POINT    = 5;

    //デフォルト時の画質
    private const int               DEFAULT_IMAGE_QUALITY   = 4;

    //設定データ
    static private StrageSaveDataOption m_data;

    //***************************************************
    //プロパティ・アクセサ
    //***************************************************
    static public StrageSaveDataOption Data { get { return m_data; } }

    //***************************************************
    //内部処理
    //***************************************************
    /// <summary>
    /// データの読み込み。なければ新規作成
    /// </summary>
    static public void LoadOrCreateDefault()
    {
        string jsonString = SettingOnStrage.instance.GetValue(STRAGE_DATA_KEY);

        //未だ保存データがなかった場合
        if (string.IsNullOrEmpty(jsonString))
        {
            // The defaults are 5 of 10 for each volume and quality 4, which is the HIGH member of
            // QualitySettings.QualityList because LOWEST is 1.
            m_data = new StrageSaveDataOption(DEFAULT_VOLUME_POINT, DEFAULT_IMAGE_QUALITY);
        }
        else
        {
            // An existing JSON string replaces m_data as a whole and is not merged with the
            // defaults.
            m_data = JsonUtility.FromJson<StrageSaveDataOption>(jsonString);
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    static public void Save()
    {
        //書き込み処理
        string jsonString = JsonUtility.ToJson(m_data);
        // Everything held in memory is written at once under the single OPTION key.
        SettingOnStrage.instance.SetValue(STRAGE_DATA_KEY, jsonString);
    }

    //音用の音量設定

    /// <summary>
    /// 音量に対しての値（ボリューム0～100）
    /// </summary>
    static public int volumeBgmForSound { get { return (int)((Data.m_volumeBgm * 100) / (float)StrageSaveDataOption.MAX_VOLUME_POINT); } }
    /// <summary>
    /// Point times 100 over the maximum, cut to an integer: 5 gives 50, 10 gives 100 and 3 gives
    /// 30.
    /// </summary>
    static public int volumeSeForSound { get { return (int)((Data.m_volumeSe * 100) / (float)StrageSaveDataOption.MAX_VOLUME_POINT); } }
    static public int volumeVoiceForSound { get { return (int)((Data.m_volumeVoice * 100) / (float)StrageSaveDataOption.MAX_VOLUME_POINT); } }

    /// <summary>
    /// 値の設定
    /// </summary>
    /// <param name="soundSystem"></param>
    static public void SetVolumeForSound(SoundSystem soundSystem)
    {
        // The group names are plain strings and must match the group names the sound system uses.
        soundSystem.SetGroupVolume("bgm", volumeBgmForSound);
        soundSystem.SetGroupVolume("se", volumeSeForSound);
        soundSystem.SetGroupVolume("voice", volumeVoiceForSound);
    }

    //***********************************************
    //演出用音量設定
    //***********************************************
    //演出時のデフォルトボリューム
    private const float DramaBgmDefaultVolume = 0.5f;
    private const float DramaSeDefaultVolume = 0.5f;
    private const float DramaVoiceDefaultVolume = 0.7f;

    /// <summary>
    /// BGMの音量比
    /// </summary>
    static public float volumeBgmForDrama
    {
        get
        {
            //==============================
            //内部計算_線形関数を使用
            //0～5
            if (Data.m_volumeBgm <= 5)
            {
                // The scale has two straight pieces that meet at the default at point 5. For BGM,
                // point 3 gives Lerp(0, 0.5, 0.6) = 0.3 and point 8 gives Lerp(0.5, 1, 0.6) = 0.8.
                return Mathf.Lerp(0f, DramaBgmDefaultVolume, (Data.m_volumeBgm / 5f));
            }
            else//6～10
            {
                return Mathf.Lerp(DramaBgmDefaultVolume, 1f, ((Data.m_volumeBgm - 5) / 5f));
            }
        }
    }

    /// <summary>
    /// SEの音量比
    /// </summary>
    static public float volumeSeForDrama
    {
        get
        {
            //==============================
            //内部計算_線形関数を使用
            if (Data.m_volumeSe <= 5)
            {
                return Mathf.Lerp(0f, DramaSeDefaultVolume, (Data.m_volumeSe / 5f));
            }
            else
            {
                return Mathf.Lerp(DramaSeDefaultVolume, 1f, ((Data.m_volumeSe - 5) / 5f));
            }
        }
    }

    /// <summary>
    /// VOICEの音量比
    /// </summary>
    static public float volumeVoiceForDrama
    {
        get
        {
            //==============================
            //内部計算_線形関数を使用
            if (Data.m_volumeVoice <= 5)
            {
                // Voice uses a higher midpoint, so point 3 gives Lerp(0, 0.7, 0.6) = 0.42 and
                // point 5 gives 0.7.
                return Mathf.Lerp(0f, DramaVoiceDefaultVolume, (Data.m_volumeVoice / 5f));
            }
            else
            {
                return Mathf.Lerp(DramaVoiceDefaultVolume, 1f, ((Data.m_volumeVoice - 5) / 5f));
            }
        }
    }

    //画質設定
    static public void SetImageQuality()
    {
        // The int is cast straight to the enum. A value outside 1–5 matches no branch in
        // ChangeQualitySetting, so resolution and FPS stay as they are, though anti-aliasing is
        // still turned off and the event still fires.
        QualitySettings.ChangeQualitySetting((QualitySettings.QualityList)Data.m_imageQuality);
    }
}
