/*
 * Plays a chosen sound effect whenever a Toggle changes value. In Start, the component finds its
 * Toggle (the serialized one or one on the same GameObject), replaces the Toggle's runtime
 * listeners with one that stops the effect and plays it again, and records whether setup
 * succeeded. The isEnabled flag, set in Awake, can mute the listener without detaching it.
 */
using UnityEngine;
using UnityEngine.Events;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine.UI;

/// <summary>
/// ToggleのSEを鳴らすスクリプト.
/// </summary>
public class ToogleSetSe : MonoBehaviour
{

	/// <summary>
	///鳴らすトグルボタン.
	/// </summary>
	[SerializeField]
	[Header("鳴らすトグルボタン")]	private Toggle		toggle;
	/// <summary>
	/// True only if Start found a Toggle and attached the listener.
	/// </summary>
	private bool		isSetup;

	/// <summary>
	///trueで無効音セットする.
	/// </summary>
	[SerializeField]
	[Header("無効音設定を有効にするか")]	private bool	m_disableEnable;

	/// <summary>
	///設定するSE.
	/// </summary>
	[SerializeField]
	[Header("設定するSE")]	private SoundNameList.SE	se = SoundNameList.SE.BUTTON_CHANGE_VALUE;

	/// <summary>
	///無効音のSE.
	/// </summary>
	[SerializeField]
	[Header("無効音のSE（注意：無効音設定をONにしてください）")]	private SoundNameList.SE	m_disableSe = SoundNameList.SE.INVALID;

	/// <summary>
	/// このScriptは動作中か取得する.
	/// </summary>
	public bool isEnabled {get; set;}
	/// <summary>
	/// Setting isEnabled in Awake means it is already true when Start attaches the listener, so the
	/// sound plays unless a caller turns it off.
	/// </summary>
	void Awake()
	{
		isEnabled = true;
	}

	void Start ()
	{
		isSetup = false;
		// Falls back to a Toggle on the same GameObject when none is assigned in the Inspector.
		if( toggle == null )
		{
			toggle = this.gameObject.GetComponent<Toggle>();
		}
		if( toggle != null )
		{
			isSetup = true;

			// RemoveAllListeners removes only listeners added from code, not ones set up in the
			// Inspector, so this leaves exactly one runtime listener from this script even if
			// Start logic runs again.
			toggle.onValueChanged.RemoveAllListeners();
			toggle.onValueChanged.AddListener(
				(bool newVal)=>
				{
					if(!isEnabled) return;
					// Stopping before playing restarts the effect on rapid toggling instead of
					// layering copies; the resource is looked up on every change, so a SetSE call
					// after Start takes effect on the next toggle.
					SoundSystem.instance.Stop(SoundNameList.GetResource(se), true, 0);
					SoundSystem.instance.Play(SoundNameList.GetResource(se));
				}
			);
		}
	}

	/// <summary>
	///設定したSEを取得.
	/// </summary>
	public SoundNameList.SE GetSE()
	{
		return se;
	}

	/// <summary>
	/// 設定したトグルを返す.
	/// </summary>
	public Toggle GetDropdown()
	{
		return toggle;
	}

	/// <summary>
	/// トグルをセットする.
	/// </summary>
	public void SetDropdown( Toggle _toggle )
	{
		// Assigning a Toggle after Start does not attach the listener; only Start does that.
		toggle = _toggle;
	}

	public void SetSE( SoundNameList.SE _se )
	{
		se = _se;
	}

	public bool IsSetup()
	{
		return isSetup;
	}
}
