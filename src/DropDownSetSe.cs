/*
 * Plays sound effects for a UI Dropdown: one when its caption graphic is clicked and another
 * whenever its value changes, plus a disabled sound for clicks while it is not interactable. Start
 * hooks the value-change path, and clicks reach this component through OnPointerClick. Both paths
 * go silent while isEnabled is false. isSetup becomes true only when a dropdown is assigned, which
 * lets callers check the wiring through IsSetup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class DropDownSetSe : MonoBehaviour, IPointerClickHandler
{
	[SerializeField, Header("鳴らすダウンリスト")]
	private Dropdown dropDown = null;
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


	[SerializeField, Header("設定するSE（クリック時）")]
	private SoundNameList.SE se_click = SoundNameList.SE.TAB;
	[SerializeField, Header("設定するSE（値変更時）")]
	private SoundNameList.SE se = SoundNameList.SE.DECIDE;
	[SerializeField, Header("無効音のSE（注意：無効音設定をONにしてください）")]
	private SoundNameList.SE m_disableSe = SoundNameList.SE.INVALID;

	void Awake()
	{
		isEnabled = true;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Only clicks whose entered object is the dropdown's target graphic make a sound; dropDown
		// must be assigned before any click arrives.
		if (eventData.pointerEnter.gameObject == dropDown.targetGraphic.gameObject)
		{
			PlayOnClickSE();
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		isSetup = false;
		if (dropDown != null)
		{
			isSetup = true;
			// Clears runtime listeners on this dropdown, including any added by other components,
			// before adding the sound hook.
			dropDown.onValueChanged.RemoveAllListeners();
			dropDown.onValueChanged.AddListener((newVal) =>
			{
				if (!isEnabled)
				{
					return;
				}
				// 音を一度止める
				SoundSystem.instance.Stop(SoundNameList.GetResource(se));
				// 音を鳴らす
				SoundSystem.instance.Play(SoundNameList.GetResource(se));
				return;
			});
			EventTrigger trigger = dropDown.gameObject.GetComponent<EventTrigger>();
			if (trigger == null)
			{
				trigger = dropDown.gameObject.AddComponent<EventTrigger>();
			}
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback.RemoveAllListeners();
			entry.callback.AddListener((data) =>
			{
				return;
			});
			trigger.triggers.Add(entry);
		}
	}

	public void PlayOnClickSE()
	{
		if (!isEnabled)
		{
			return;
		}
		// 音を一度止める
		SoundSystem.instance.Stop(SoundNameList.GetResource(se_click));
		// 音を鳴らす
		SoundSystem.instance.Play(SoundNameList.GetResource(se_click));

		// The click sound always plays first; for a non-interactable dropdown the disabled sound
		// then plays as well.
		if (dropDown.interactable)
		{
			return;
		}
		// 音を一度止める
		SoundSystem.instance.Stop(SoundNameList.GetResource(m_disableSe));
		// 音を鳴らす
		SoundSystem.instance.Play(SoundNameList.GetResource(m_disableSe));
	}

	public SoundNameList.SE GetSE()
	{
		return se;
	}

	public Dropdown GetDropdown()
	{
		return dropDown;
	}

	public void SetDropdown(Dropdown _dropDown)
	{
		this.dropDown = _dropDown;
	}

	public void SetSE(SoundNameList.SE _se)
	{
		this.se = _se;
	}

	public bool IsSetup()
	{
		return isSetup;
	}
}
