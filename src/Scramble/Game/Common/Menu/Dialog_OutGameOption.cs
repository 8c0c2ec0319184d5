/*
 * Edits the out-game options held in OptionSettings.Data. Open calls
 * OptionSettings.LoadOrCreateDefault and passes the volumes to the sound system. It records the
 * two push flags as they were, sets each control from the data, and registers slider, help-button
 * and battle-effect listeners. The battle-effect listeners are added before the toggles are set,
 * so the initial toggle can fire them. The public toggle handlers write straight into
 * OptionSettings.Data. Nothing is saved until Close, which saves and then registers or deletes the
 * device token when the event-push flag differs from its value at Open.
 */
using System.Collections;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.View;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	/// <summary>アウトゲーム画面のオプション</summary>
	public class Dialog_OutGameOption : DialogBase
	{
		/// <summary>詳細設定</summary>
		private enum PerformanceSetting
		{
			Default = 0,
			Light = 1,
		}

		/// <summary>ON/OFF設定</summary>
		private enum SwitchSetting
		{
			/// <summary>
			/// Used as indexes into the ON/OFF toggle arrays: ON is element 0 and OFF is element 1.
			/// </summary>
			ON = 0,
			OFF = 1,
		}
		/// <summary>閉じるボタン</summary>
		[SerializeField] private Button m_closeButton;

		[Header("クオリティ設定")]

		/// <summary>クオリティの設定</summary>
		[SerializeField] private Toggle[] m_qualityList;

		[Header("描画演出設定")]

		/// <summary>バトル演出の設定</summary>
		[SerializeField] private Toggle[] m_battlePerformance;

		/// <summary>ロード演出の設定</summary>
		[SerializeField] private Toggle[] m_loadPerformance;

		/// <summary>カード演出の設定</summary>
		[SerializeField] private Toggle[] m_cardPerformance;

		[Header("音量設定")]

		/// <summary>ボイス音量バー</summary>
		[SerializeField] private Slider m_voiceSlider;

		/// <summary>ボイス音量テキスト</summary>
		[SerializeField] private Text m_voiceParameter;

		/// <summary>ＳＥ音量バー</summary>
		[SerializeField] private Slider m_seSlider;

		/// <summary>ＳＥ音量テキスト</summary>
		[SerializeField] private Text m_seParameter;

		/// <summary>ＢＧＭ音量バー</summary>
		[SerializeField] private Slider m_bgmSlider;

		/// <summary>ＢＧＭ音量テキスト</summary>
		[SerializeField] private Text m_bgmParameter;

		[Header("バトル設定")]

		/// <summary>自動戦闘(プレイモード)の設定</summary>
		[SerializeField] private Toggle[] m_playModeToggleList;

		/// <summary>カード情報表示の設定</summary>
		[SerializeField] private Toggle[] m_cardInfoToggleList;

		/// <summary>自動戦闘(プレイモード)のはてなボタン</summary>
		[SerializeField] private Button m_helpPlayModeButton;

		/// <summary>カード情報表示のはてなボタン</summary>
		[SerializeField] private Button m_helpCardInfoButton;

		[Header("Push通知設定")]

		/// <summary>アルカナ回復Push（ローカルPush）の設定</summary>
		[SerializeField] private Toggle[] m_arcanaPushToggleList;

		/// <summary>イベント情報Push（リモートPush）の設定</summary>
		[SerializeField] private Toggle[] m_eventPushToggleList;

		/// <summary>ローカルPushをAPI叩いた時のフラグ</summary>
		private bool m_localPushLog;

		/// <summary>リモートPushをAPI叩いた時のフラグ</summary>
		private bool m_remotePushLog;

		/// <summary>テスト用ボイス</summary>
		private string m_testVoice = string.Empty;

		void Start()
		{
		}

		public void Open()
		{
			// ゲームオプションの設定を呼び出して、オプション情報を保存する
			OptionSettings.LoadOrCreateDefault();

			// 音量の変更があった場合SoundSystemに新しい音量の設定を再設定する
			OptionSettings.SetVolumeForSound(SoundSystem.instance);

			//保存時のフラグを記録しておく。
			m_localPushLog = OptionSettings.Data.m_pushStamina;
			// These snapshots let Close tell whether the event-push choice changed during this
			// visit, so the token API is called only on a change.
			m_remotePushLog = OptionSettings.Data.m_pushInfo;

			// 閉じるボタンイベント登録
			m_closeButton.onClick.AddListener(() => StartCoroutine(Close()));

			// クオリティの初期化
			var quality = 1;
			// Qualities are 1-based: the first toggle is quality 1, so a stored quality of 3 turns
			// on the third toggle, and a value outside the list turns none on.
			foreach (var item in m_qualityList)
			{
				if (quality == OptionSettings.Data.m_imageQuality)
					item.isOn = true;
				quality++;
			}

			// バトル演出の初期化のイベント登録
			m_battlePerformance[(int)SwitchSetting.OFF].onValueChanged.AddListener(
				(bool isOn) => OptionSettings.Data.m_battleEffectCut = isOn);

			// バトル演出の初期化のイベント登録
			m_battlePerformance[(int)SwitchSetting.ON].onValueChanged.AddListener(
				(bool isOn) => OptionSettings.Data.m_battleEffectCut = !isOn);

			// バトル演出の初期化
			if (OptionSettings.Data.m_battleEffectCut)
				m_battlePerformance[(int)SwitchSetting.OFF].isOn = true;
			else
				m_battlePerformance[(int)SwitchSetting.ON].isOn = true;

			// テスト用ボイスの設定
			var lordMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).GetDataAll<LordMasterData>();
			// Falls back to an empty name when the lord master list is null or empty; otherwise
			// the first entry's battle start voice is used as the test clip.
			if (lordMasterData != null && lordMasterData.Length > 0)
				m_testVoice = lordMasterData[0].battle_start_voice_1;

			// ボイス音量の初期化
			m_voiceSlider.value = (float)OptionSettings.Data.m_volumeVoice;
			// The slider value is set before its listener is added, so setting the initial value
			// does not play the test voice.
			m_voiceParameter.text = OptionSettings.Data.m_volumeVoice.ToString();

			// ボイス音量の設定バーが変更された時の処理
			m_voiceSlider.onValueChanged.AddListener(OnSliderVoice);

			// ＳＥ音量の設定バーの初期化
			m_seSlider.value = (float)OptionSettings.Data.m_volumeSe;
			// Same order as the voice slider: value first, listener after.
			m_seParameter.text = OptionSettings.Data.m_volumeSe.ToString();

			// ＳＥ音量の設定バーが変更された時の処理
			m_seSlider.onValueChanged.AddListener(OnSliderSe);

			// ＢＧＭ音量の設定バーの初期化
			m_bgmSlider.value = (float)OptionSettings.Data.m_volumeBgm;
			m_bgmParameter.text = OptionSettings.Data.m_volumeBgm.ToString();

			// ＢＧＭ音量の設定バーが変更された時の処理
			m_bgmSlider.onValueChanged.AddListener(OnSliderBgm);

			// バトル／オートバトルの初期化
			var playModeActive = OptionSettings.Data.m_playModeActive;
			if (playModeActive)
				m_playModeToggleList[(int)SwitchSetting.ON].isOn = true;
			else
				m_playModeToggleList[(int)SwitchSetting.OFF].isOn = true;

			// バトル／オートバトルの説明ダイアログを表示するイベント登録
			m_helpPlayModeButton.onClick.AddListener(() =>
			{
				// バトル／オートバトルの説明ダイアログの表示処理
				var helpWindow = DialogManager.Instance.CreateDialog<HelpPopupWindow>("Ingame_option_pop_play_mode");
				// Each tap creates a new help window from the named dialog and closes it with a
				// null source object.
				helpWindow.gameObject.SetActive(true);
				helpWindow.closeButton.onClick.AddListener(() => helpWindow.OnClose(null));
			});

			// カード情報表示の初期化
			var cardInfoVisible = OptionSettings.Data.m_cardInfoVisible;
			if (cardInfoVisible)
				m_cardInfoToggleList[(int)SwitchSetting.ON].isOn = true;
			else
				m_cardInfoToggleList[(int)SwitchSetting.OFF].isOn = true;

			// カード情報表示の説明ダイアログを表示するイベント登録
			m_helpCardInfoButton.onClick.AddListener(() =>
			{
				// カード情報表示の説明ダイアログの表示処理
				var helpWindow = DialogManager.Instance.CreateDialog<HelpPopupWindow>("Ingame_option_pop_card_info");
				helpWindow.gameObject.SetActive(true);
				helpWindow.closeButton.onClick.AddListener(() => helpWindow.OnClose(null));
			});

			//アルカナ回復Push（ローカルPush）
			var pushSuta = OptionSettings.Data.m_pushStamina;
			if (pushSuta)
				m_arcanaPushToggleList[(int)SwitchSetting.ON].isOn = true;
			else
				m_arcanaPushToggleList[(int)SwitchSetting.OFF].isOn = true;

			//イベント情報Push（リモートPush）
			var pushInfo = OptionSettings.Data.m_pushInfo;
			if (pushInfo)
				m_eventPushToggleList[(int)SwitchSetting.ON].isOn = true;
			else
				m_eventPushToggleList[(int)SwitchSetting.OFF].isOn = true;

			// オープン処理開始
			Init();
		}

		/// <summary>システムオプションダイアログを閉じる</summary>
		private IEnumerator Close()
		{		
			// オプション情報を保存する。
			OptionSettings.Save();

			//プッシュを受け取るにしたが、API叩いてなかったときに叩く。
			if(OptionSettings.Data.m_pushInfo && !m_remotePushLog){
				// Token registration runs only when event push is on now but was off at Open, with
				// the connecting indicator shown around the call. The settings are already saved
				// at this point, and the same token is passed for both arguments.
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_UpdateDeviceToken(SceneRoot_EntryPoint.m_token,SceneRoot_EntryPoint.m_token);
				Menu_NowLoading.Instance.Deactive_Connecting(true);	
			}

			//プッシュを受け取らないにしたが、API叩いていて登録されている時に削除する
			if(!OptionSettings.Data.m_pushInfo && m_remotePushLog){
				// Deletion runs only in the opposite case, on now off but on at Open; an unchanged
				// flag skips both calls.
				Menu_NowLoading.Instance.Setup_Connecting();
				yield return Apis.Api_DeleteDeviceToken();
				Menu_NowLoading.Instance.Deactive_Connecting(true);
			}

			// ダイアログを閉じる
			OnClose(m_closeButton.gameObject);
			yield break;
		}

		/// <summary>クオリティー設定</summary>
		public void OnChangeQuality(bool isOn)
		{
			// クオリティ設定
			var quality = 1;
			// If no toggle is on, quality ends at the list length plus 1.
			foreach (var item in m_qualityList)
			{
				// The first toggle that is on sets the quality; e.g. with the second toggle on,
				// the loop stops at 2.
				if (item.isOn)
					break;
				quality++;
			}

			// Returning early when the value is unchanged skips applying the same quality again.
			if (OptionSettings.Data.m_imageQuality == quality)
				return;

			// The stored number is cast directly to a QualityList value, so the toggle order must
			// match that list.
			OptionSettings.Data.m_imageQuality = quality;

			// クオリティの設定を更新する
			QualitySettings.ChangeQualitySetting((QualitySettings.QualityList)OptionSettings.Data.m_imageQuality);
		}

		/// <summary>バトルエフェクトカットON</summary>
		public void OnBattleEffectCutOn(bool isOn)
		{
			// The On and Off handlers mirror each other: each writes the flag from its own
			// toggle's state, and Off inverts it.
			OptionSettings.Data.m_battleEffectCut = isOn;
		}

		/// <summary>バトルエフェクトカットOFF</summary>
		public void OnBattleEffectCutOff(bool isOn)
		{
			OptionSettings.Data.m_battleEffectCut = !isOn;
		}

		/// <summary>ボイス音量設定</summary>
		private void OnSliderVoice(float value)
		{
			// Slider values are truncated to int, e.g. 72.9 stores 72, and the new volume goes to
			// the sound system before the label is updated.
			OptionSettings.Data.m_volumeVoice = (int)value;
			OptionSettings.SetVolumeForSound(SoundSystem.instance);
			m_voiceParameter.text = OptionSettings.Data.m_volumeVoice.ToString();

			// テスト用ボイスの再生
			var soundData = SoundPool.instance.GetResource(m_testVoice, "voice", "singleassets");
			// The test voice is stopped and replayed on each change so the new volume can be
			// heard.
			SoundSystem.instance.Stop(soundData);
			SoundSystem.instance.Play(soundData);
		}

		/// <summary>ＳＥ音量設定</summary>
		private void OnSliderSe(float value)
		{
			OptionSettings.Data.m_volumeSe = (int)value;
			OptionSettings.SetVolumeForSound(SoundSystem.instance);
			m_seParameter.text = OptionSettings.Data.m_volumeSe.ToString();

			// The general SE sample is stopped and replayed the same way.
			SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GENERAL));
			SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));

		}

		/// <summary>ＢＧＭ音量設定</summary>
		private void OnSliderBgm(float value)
		{
			// Unlike voice and SE, no sample is played here; only the volume and the label change.
			OptionSettings.Data.m_volumeBgm = (int)value;
			OptionSettings.SetVolumeForSound(SoundSystem.instance);
			m_bgmParameter.text = OptionSettings.Data.m_volumeBgm.ToString();
		}

		/// <summary>バトル／オートバトルON</summary>
		public void OnPlayModeActiveOn(bool isOn)
		{
			// Same mirror pattern as the battle effect pair, applied to play mode.
			OptionSettings.Data.m_playModeActive = isOn;
		}

		/// <summary>バトル／オートバトルOFF</summary>
		public void OnPlayModeActiveOff(bool isOn)
		{
			OptionSettings.Data.m_playModeActive = !isOn;
		}

		/// <summary>カード情報表示ON</summary>
		public void OnCardInfoVisibleOn(bool isOn)
		{
			// Same mirror pattern, applied to the card information display flag.
			OptionSettings.Data.m_cardInfoVisible = isOn;
		}

		/// <summary>カード情報表示OFF</summary>
		public void OnCardInfoVisibleOff(bool isOn)
		{
			OptionSettings.Data.m_cardInfoVisible = !isOn;
		}

		///<summary>Push通知アルカナ回復ON</summary>
		public void OnLocalPushOn(bool isOn)
		{
			// m_pushStamina is saved in Close, but no API call there depends on it.
			OptionSettings.Data.m_pushStamina = isOn;
		}

		///<summary>Push通知アルカナ回復OFF</summary>
		public void OnLocalPushOff(bool isOn)
		{
			OptionSettings.Data.m_pushStamina = !isOn;
		}

		///<summary>Push通知イベント情報ON</summary>
		public void OnInfoPushOn(bool isOn)
		{
			// Changing m_pushInfo here only alters the data; the token API calls happen in Close,
			// by comparison with the value recorded at Open.
			OptionSettings.Data.m_pushInfo = isOn;
		}

		///<summary>Push通知イベント情報OFF</summary>
		public void OnInfoPushOff(bool isOn)
		{
			OptionSettings.Data.m_pushInfo = !isOn;
		}
	}
}
