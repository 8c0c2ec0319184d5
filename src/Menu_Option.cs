/*
 * Options window that binds checkbox switches, three volume sliders and an image-quality control
 * to the static OptionSettings data. Setup loads the saved settings and applies the volumes before
 * any control reads them. It then wires the controls, hides the window and hooks the close button.
 * Control callbacks write straight into OptionSettings.Data, and volume and quality changes take
 * effect at once. Everything is written to storage only when Close runs. Open refreshes the
 * switches from the data before it shows the window.
 */
using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.Sound;

using Scramble.Game.Common;
using Scramble.Game.LocalSetting;

/// <summary>
/// オプション画面Menu
/// </summary>
public class Menu_Option : Menu_HomeMenu_Child
{
    //ウインドウ
    [SerializeField]
    private GameObject m_window;

    //閉じるボタン
    [SerializeField]
    private Button m_closeButton;

    //強化演出OFF
    [SerializeField]
    private MenuParts_ButtonSwitch m_checkBoxUpgradeEffectCut;

    //戦闘演出OFF
    [SerializeField]
    private MenuParts_ButtonSwitch m_checkBoxBattleEffectCut;

    //いろいろなお知らせのPush表示OFF
    [SerializeField]
    private MenuParts_ButtonSwitch m_checkBoxInfoPush;

    //スタミナ回復通知OFF
    [SerializeField]
    private MenuParts_ButtonSwitch m_checkBoxStaminaPush;

    //カード召喚画面でのタップされたカードの詳細を見るかどうか
    [SerializeField]
    private MenuParts_ButtonSwitch m_checkBoxTapToSummon;
    
    //BGM音量設定
    [SerializeField]
    private MenuParts_VolumeSlider m_volumeSliderBgm;

    //SE音量設定
    [SerializeField]
    private MenuParts_VolumeSlider m_volumeSliderSe;

    //VOICE音量設定
    [SerializeField]
    private MenuParts_VolumeSlider m_volumeSliderVoice;

    //画質設定
    [SerializeField]
    private MenuParts_ImageQuality m_imageQuality;

    //====================================================
    //MainMethod
    //====================================================
    /// <summary>
    /// 初期化
    /// </summary>
    public override System.Collections.IEnumerator Setup()
    {
        //保存情報のロードを行う
        OptionSettings.LoadOrCreateDefault();

        //現状のボリュームを反映する
        OptionSettings.SetVolumeForSound(SoundSystem.instance);

        // These must follow LoadOrCreateDefault, because the slider and quality setups read their
        // starting values from OptionSettings.Data.
        this.SetupButton();
        this.SetupSlider();
        this.SetupImageQuality();
        yield return null;

        // The window starts hidden; IsActive reads this same active flag.
        m_window.SetActive(false);
        // The close button runs the full Close coroutine, so closing by button also saves.
        m_closeButton.onClick.AddListener(() => StartCoroutine(this.Close()));

        yield return base.Setup();
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override System.Collections.IEnumerator Open()
    {
        // Switch states are re-read from the data each time the window opens.
        this.SetView();
        yield return null;

        m_window.SetActive(true);
        yield return base.Open();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public override System.Collections.IEnumerator Close()
    {
        m_window.SetActive(false);

        //データをセーブして戻る
        OptionSettings.Save();
        // Saving happens here only; changes made in the window stay in memory until the window
        // closes.
        yield return base.Close();
    }

    /// <summary>
    /// ウィンドウ開いているかどうか
    /// </summary>
    public override bool IsActive()
    {
        // The window's active flag is the only open or closed state this menu keeps.
        return m_window.GetActive();
    }

    //====================================================
    //SubMethod
    //====================================================
    /// <summary>
    /// ボタン関連を初期化
    /// </summary>
    private void SetupButton()
    {
        //強化演出OFF
        this.SetupButtonOne(
            m_checkBoxUpgradeEffectCut,
            PushButtonUpgradeEffectCut
        );

        //戦闘演出OFF
        this.SetupButtonOne(
            m_checkBoxBattleEffectCut,
            PushButtonBattleEffectCut
        );

        //いろいろなお知らせのPush表示OFF
        this.SetupButtonOne(
            m_checkBoxInfoPush,
            PushButtonInfoPush
        );

        //スタミナ回復通知OFF
        this.SetupButtonOne(
            m_checkBoxStaminaPush,
            PushButtonStaminaPush
        );
    }

    /// <summary>
    /// 一つのチェックボックスボタンを初期化
    /// </summary>
    private void SetupButtonOne(MenuParts_ButtonSwitch buttonSwitch, UnityEngine.Events.UnityAction<bool> buttonCallback)
    {
        // The on listener calls the callback with true, which stores false, and then shows the
        // switch as off. The stored value and the visual state stay the same.
        buttonSwitch.SetOnListener(() =>
        {
            buttonCallback(true);
            buttonSwitch.SwitchButton(false);
        });

        // Mirror of the on listener: the callback stores true, then the switch is shown as on.
        buttonSwitch.SetOffListener(() =>
        {
            buttonCallback(false);
            buttonSwitch.SwitchButton(true);
        });
    }

    /// <summary>
    /// スライダー関連を初期化
    /// </summary>
    private void SetupSlider()
    {
        // BGM gets the same handler for dragging and for release, so its volume changes live while
        // dragging. SE and voice pass null here and change only on release or on a tap.
        m_volumeSliderBgm.Setup(MoveSliderBgm, MoveSliderBgm, OptionSettings.Data.m_volumeBgm);
        m_volumeSliderSe.Setup(null, MoveSliderSe, OptionSettings.Data.m_volumeSe);
        m_volumeSliderVoice.Setup(null, MoveSliderVoice, OptionSettings.Data.m_volumeVoice);
    }

    /// <summary>
    /// 画質関連を初期化
    /// </summary>
    private void SetupImageQuality()
    {
        // The saved integer is passed as the dial's starting value, and ChangeImageQuality is
        // called when it changes.
        m_imageQuality.Setup(ChangeImageQuality, OptionSettings.Data.m_imageQuality);
    }

    /// <summary>
    /// 強化オミットボタンを押した
    /// ステータスとしては反転して考える（スキップしない -> スキップする とか
    /// </summary>
    private void PushButtonUpgradeEffectCut(bool isOn)
    {
        // The flag is stored inverted: pressing with isOn true stores false, and SetView then
        // shows the switch to match.
        OptionSettings.Data.m_upgradeEffectCut = !isOn;
        this.SetView();
    }

    /// <summary>
    /// 戦闘オミットボタンを押した
    /// ステータスとしては反転して考える（スキップしない -> スキップする とか
    /// </summary>
    private void PushButtonBattleEffectCut(bool isOn)
    {
        OptionSettings.Data.m_battleEffectCut = !isOn;
        this.SetView();
    }

    /// <summary>
    /// お知らせPush通知ボタンを押した
    /// ステータスとしては反転して考える（OFFにする -> ONにする とか
    /// </summary>
    private void PushButtonInfoPush(bool isOn)
    {
        OptionSettings.Data.m_pushInfo = !isOn;
        this.SetView();
    }

    /// <summary>
    /// スタミナPush通知ボタンを押した
    /// ステータスとしては反転して考える（OFFにする -> ONにする とか
    /// </summary>
    private void PushButtonStaminaPush(bool isOn)
    {
        OptionSettings.Data.m_pushStamina = !isOn;
        this.SetView();
    }

    /// <summary>
    /// カード召喚画面でのタップされたカードの詳細を見るかどうかCB
    /// </summary>
    /// <param name="isOn"></param>
    private void PushButtonTapToSummon(bool isOn)
    {
        OptionSettings.Data.m_tapToSummon = !isOn;
        this.SetView();
    }

    /// <summary>
    /// BGMスライダーを移動
    /// </summary>
    /// <param name="volumeNum"></param>
    private void MoveSliderBgm(int volumeNum)
    {
        OptionSettings.Data.m_volumeBgm = volumeNum;
        // All three group volumes are applied again, not just BGM, because SetVolumeForSound
        // always sets all of them.
        OptionSettings.SetVolumeForSound(SoundSystem.instance);
    }

    /// <summary>
    /// SEスライダーを移動
    /// </summary>
    /// <param name="volumeNum"></param>
    private void MoveSliderSe(int volumeNum)
    {
        OptionSettings.Data.m_volumeSe = volumeNum;
        OptionSettings.SetVolumeForSound(SoundSystem.instance);
    }

    /// <summary>
    /// Voiceスライダーを移動
    /// </summary>
    /// <param name="volumeNum"></param>
    private void MoveSliderVoice(int volumeNum)
    {
        OptionSettings.Data.m_volumeVoice = volumeNum;
        OptionSettings.SetVolumeForSound(SoundSystem.instance);
    }

    /// <summary>
    /// 画質設定ダイヤルを移動
    /// </summary>
    /// <param name="imageQualityNum"></param>
    private void ChangeImageQuality(int imageQualityNum)
    {
        OptionSettings.Data.m_imageQuality = imageQualityNum;
        // The new value takes effect at once through QualitySettings.ChangeQualitySetting, and it
        // is saved on Close.
        OptionSettings.SetImageQuality();
    }

    /// <summary>
    /// 表示内容を更新
    /// </summary>
    private void SetView()
    {
        //強化演出OFF
        m_checkBoxUpgradeEffectCut.SwitchButton(OptionSettings.Data.m_upgradeEffectCut);

        //戦闘演出OFF
        m_checkBoxBattleEffectCut.SwitchButton(OptionSettings.Data.m_battleEffectCut);

        //お知らせPush通知
        m_checkBoxInfoPush.SwitchButton(OptionSettings.Data.m_pushInfo);

        //スタミナPush通知
        m_checkBoxStaminaPush.SwitchButton(OptionSettings.Data.m_pushStamina);
    }
}
