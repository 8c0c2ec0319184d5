/*
 * Holds the pause screen's widgets, which PauseView fills in and reads back. Awake wires each of
 * the three volume sliders to a label that shows the slider value rounded up to a whole number.
 * For voice and SE, each change can also play a test sound. Each handler runs once with the
 * slider's current value before it is registered, so the label matches the slider from the start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace Scramble.InGame.View
{
	/// <summary>
	/// イン実装中にポーズ画面に表示するウィンドウ
	/// </summary>
	public class PauseMainWindow : CommonLib.UI.UGUILibrary.DialogBase
	{
		public Text victoryCondition;			// 勝利条件
		public GameObject crownComplete;		// 王冠すべて獲得済み
		public MissionItem[] missionItems;		// 王冠達成条件一覧
		public Toggle playModeActive;			// プレイ中カード表示
		public Toggle playModeWait;			// プレイ数カード非表示
		public Toggle cardInfoOn;			// カード詳細情報表示
		public Toggle cardInfoOff;			// カード詳細情報非表示
		public Slider voiceVolume;			// ボイスボリューム
		public Slider seVolume;				// SEボリューム
		public Slider bgmVolume;			// BGMボリューム
		public Button retireButton;			// リタイアボタン
		public Button returnToInGameButton;	// ゲーム画面に戻るボタン
		public Button helpPlayModeButton;		// プレイ中カード表示のヘルプボタン
		public Button helpCardInfoButton;		// カード詳細情報のヘルプボタン
		
		/// <summary>
		/// Gates the test sounds. PauseView sets it true when the window is shown and false when
		/// all windows are hidden, so slider changes only play sounds while the pause screen is
		/// open.
		/// </summary>
		public bool useVolumeCheck;			// 音量調整時、確認音声を鳴らす
		/// <summary>
		/// An empty tag turns off the voice test sound, even while useVolumeCheck is true.
		/// </summary>
		public string voiceCheckTag = string.Empty;	// 音量調整時、音声テスト
		

		[Serializable]
		public struct MissionItem
		{
			public GameObject top;				// 親
			public Text condition;				// 条件文
			public GameObject crownGray;		// 灰色王冠
			public GameObject crownGold;		// 金王冠
			public GameObject clear;			// クリア表示
			public GameObject attainment;		// 累積情報全体
			public Slider attainmentGauge;		// ゲージ
			public Text attainmentProgress;		// テキスト
		}

		// 音量調整の少数切り上げテキスト
		[SerializeField]
		private Text m_voiceVolumeValue;
		[SerializeField]
		private Text m_seVolumeValue;
		[SerializeField]
		private Text m_bgmVolumeValue;
		
		/// <summary>
		/// 音量調整の少数切り上げ
		/// </summary>
		private void Awake()
		{
			// If the label or the slider is not assigned, this slider gets no label handler.
			if ( m_voiceVolumeValue != null && voiceVolume != null )
			{
				UnityAction<float> uaVoice = (value) => {
					// Rounds up for display, so a value of 7.2 shows as "8" and 7.0 shows as "7".
					m_voiceVolumeValue.text = Mathf.CeilToInt( value ).ToString();
					if ( useVolumeCheck && !string.IsNullOrEmpty(voiceCheckTag) )
					{
						Norberex.BaseSystem.Sound.SoundResource soundRes = Scramble.Lib.Sound.SoundPool.instance.GetResource( voiceCheckTag, "voice", "singleassets" );
						// Stopping before playing restarts the test sound on each change, so
						// dragging the slider does not stack up copies of it.
						Norberex.BaseSystem.Sound.SoundSystem.instance.Stop ( soundRes );
						Norberex.BaseSystem.Sound.SoundSystem.instance.Play ( soundRes );
					}
				};
				// The label normally updates only when the slider value changes, so this call
				// fills it for the value the slider already has.
				uaVoice.Invoke ( voiceVolume.value );
				voiceVolume.onValueChanged.AddListener ( uaVoice );
			}
			if ( m_seVolumeValue != null && seVolume != null )
			{
				UnityAction<float> uaSE = (value) => {
					m_seVolumeValue.text = Mathf.CeilToInt( value ).ToString();
					if ( useVolumeCheck )
					{
						Norberex.BaseSystem.Sound.SoundResource soundRes = Scramble.Game.Sound.SoundNameList.GetResource ( Scramble.Game.Sound.SoundNameList.SE.GENERAL );
						Norberex.BaseSystem.Sound.SoundSystem.instance.Stop ( soundRes );
						Norberex.BaseSystem.Sound.SoundSystem.instance.Play ( soundRes );
					}
				};
				uaSE.Invoke ( seVolume.value );
				seVolume.onValueChanged.AddListener ( uaSE );
			}
			if ( m_bgmVolumeValue != null && bgmVolume != null )
			{
				// BGM updates only the label; it plays no test sound.
				UnityAction<float> uaBGM = (value) => {
					m_bgmVolumeValue.text = Mathf.CeilToInt( value ).ToString();
				};
				uaBGM.Invoke ( bgmVolume.value );
				bgmVolume.onValueChanged.AddListener ( uaBGM );
			}
		}
		
	}

}
