/*
 * Plays a chosen sound effect when a UI Button is clicked, and can also play a separate sound when
 * a click lands while the button is off. Awake finds the button and hooks the disabled-click path.
 * Start hooks the normal click path. Both listeners read the shared isEnabled flag at click time,
 * and neither is hooked when SoundPool.instance is null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Norberex.BaseSystem.Sound;
using Scramble.Lib.Sound;
using Scramble.Game.Sound;


/// <summary>
/// ボタンのサウンドを設定
/// </summary>
public class ButtonSetSe : MonoBehaviour
{
	[SerializeField, Header("鳴らすボタン")]
	private UnityEngine.UI.Button button = null;
	/// <summary>
	/// 読み込まれてるか
	/// </summary>
	private bool isSetup = false;
	/// <summary>
	/// 有効か
	/// </summary>
	public bool isEnabled { set; get; }
	[SerializeField, Header("無効音設定を有効にするか")]
	private bool m_disableEnable = false;


	[SerializeField, Header("設定するSE")]
	private SoundNameList.SE sound = SoundNameList.SE.DECIDE;
	[SerializeField, Header("無効音のSE（注意：無効音設定をONにしてください）")]
	private SoundNameList.SE m_disableSe = SoundNameList.SE.INVALID;

	void Awake()
	{
		// Set before the SoundPool check, so it is true even when no sound gets wired.
		isEnabled = true;
		// サウンドシステムがなければ何もしない
		if (SoundPool.instance == null)
		{
			return;
		}
		if (button == null)
		{
			// Falls back to a Button on this same GameObject when none was assigned.
			button = GetComponent<UnityEngine.UI.Button>();
		}
		if (button != null)
		{
			// Button.onClick does not fire while the button is not interactable, so the disabled
			// sound is caught through an EventTrigger click entry instead.
			if (m_disableEnable)
			{
				//無効時の音設定
				EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener((data) =>
				{
					// An enabled, interactable click returns here; the onClick listener from Start
					// plays its sound.
					if (isEnabled && button != null && button.interactable)
					{
						return;
					}
					// 音を一度止める
					SoundSystem.instance.Stop(SoundNameList.GetResource(m_disableSe));
					// 音を鳴らす
					SoundSystem.instance.Play(SoundNameList.GetResource(m_disableSe));
					return;
				});
				trigger.triggers.Add(entry);
			}
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		isSetup = false;
		// サウンドシステムがなければ何もしない
		if (SoundPool.instance == null)
		{
			return;
		}
		if (button != null)
		{
			isSetup = true;
			// The listener reads sound at click time, so SetSE still applies after Start, but
			// SetButton does not move this hook to another button.
			button.onClick.AddListener(() =>
			{
				if (!isEnabled)
				{
					return;
				}
				// 音を一度止める
				SoundSystem.instance.Stop(SoundNameList.GetResource(sound));
				// 音を鳴らす
				SoundSystem.instance.Play(SoundNameList.GetResource(sound));
				return;
			});
		}
	}

	public Button GetButton()
	{
		return button;
	}

	public SoundNameList.SE GetSE()
	{
		return sound;
	}

	public void SetButton(Button _button)
	{
		this.button = _button;
	}

	public void SetSE(SoundNameList.SE _se)
	{
		this.sound = _se;
	}

	public bool IsSetup()
	{
		return isSetup;
	}
}
