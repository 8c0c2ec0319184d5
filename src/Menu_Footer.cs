/*
 * Drives the bottom navigation bar, which has one live instance registered in Awake. Each button's
 * on and off listeners start one coroutine. It hands the pressed code to any one-shot click
 * callback, blocks input with a raycast guard while that button's animation plays, and then either
 * runs an expand callback or changes scene and marks the button as current. Attention badges are
 * stored as one JSON record under the FOOTER_BADGE setting key. Each set or refresh reloads that
 * record first, so what each button shows comes from storage, not from the in-memory copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Scene;
using Scramble.Game;
using Scramble.Game.LocalSetting;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Footer : MonoBehaviour
{
    /// <summary>
    /// Holds one badge flag per eButton value except MAX, and round-trips through JsonUtility,
    /// which reads and writes these public fields by name.
    /// </summary>
    [Serializable]
    public struct StrageSaveDataAttentionBadge
    {
        public bool Home;
        public bool Tournament;
        public bool Servant;
        public bool Shop;
        public bool Gacha;
        public bool Guild;
        /// <summary>
        /// Gives all six flags the same value; LoadBadgeData uses false for the state where nothing
        /// has been stored yet.
        /// </summary>
        public StrageSaveDataAttentionBadge(bool flg)
        {
            Home = flg;
            Tournament = flg;
            Servant = flg;
            Shop = flg;
            Gacha = flg;
            Guild = flg;
        }
    }

    /// <summary>
    /// Values 0 to 5 index m_buttons directly in SetupButton and IsActiveButton, so the inspector
    /// array has to follow this order; MAX stands for no current button.
    /// </summary>
    public enum eButton
	{
		Home = 0,
		Tournament,
		Servant,
		Shop,
		Gacha,
		Guild,

		MAX
	}

	[SerializeField]
	private MenuParts_FooterButton[] m_buttons;

	[SerializeField]
	private GameObject m_raycastGuard;

	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy only while it still points at the object
	/// being destroyed.
	/// </summary>
	private static Menu_Footer m_instance = null;

	private eButton m_current;
	/// <summary>
	/// One-shot: ClickButton clears it right after calling it, and SetActive(false) clears it
	/// unless told not to.
	/// </summary>
	private System.Action<eButton> m_onButtonClickCallback = null;

    /// <summary>
    /// Refilled from storage at the start of SetBadge and UpdateAttentionBadge.
    /// </summary>
    StrageSaveDataAttentionBadge m_BadgeSaveData;

    /// <summary>
    /// A null or empty stored string yields all flags false; anything else is parsed as the JSON
    /// record.
    /// </summary>
    private void LoadBadgeData()
    {
        string json = SettingOnStrage.instance.GetValue("FOOTER_BADGE");
        if (json == null || json.Length == 0)
        {
            m_BadgeSaveData = new StrageSaveDataAttentionBadge(false);
		}
        else
        {
            m_BadgeSaveData = JsonUtility.FromJson<StrageSaveDataAttentionBadge>(json);
        }
    }

    /// <summary>
    /// Read-modify-write of the stored record keeps every other flag. For example, with Shop stored
    /// true, SetBadge(Gacha, true) saves both as true. A code matching no case still rewrites the
    /// record and refreshes.
    /// </summary>
    public void SetBadge(eButton btn, bool isOn){
		this.LoadBadgeData();

		switch (btn)
        {
			case eButton.Home: 
				this.m_BadgeSaveData.Home = isOn;
				break;
			case eButton.Tournament:
				this.m_BadgeSaveData.Tournament = isOn;
				break;
			case eButton.Servant:
				this.m_BadgeSaveData.Servant = isOn;
				break;
			case eButton.Shop:
				this.m_BadgeSaveData.Shop = isOn;
				break;
			case eButton.Gacha:
				this.m_BadgeSaveData.Gacha = isOn;
				break;
			case eButton.Guild:
				this.m_BadgeSaveData.Guild = isOn;
				break;
		}

		string json = JsonUtility.ToJson(this.m_BadgeSaveData);
		SettingOnStrage.instance.SetValue("FOOTER_BADGE", json);
		this.UpdateAttentionBadge();
	}

	/// <summary>
	/// 保存データから要注視バッチを更新する
	/// </summary>
	public void UpdateAttentionBadge()
	{
		this.LoadBadgeData();
		// Matches buttons by GetBtnCode rather than array position; a code outside the six cases
		// leaves the badge hidden.
		foreach(MenuParts_FooterButton footer in this.m_buttons){
			bool isVisibleAttentionBadge = false;
			switch (footer.GetBtnCode())
			{
			case eButton.Home: 
				isVisibleAttentionBadge = this.m_BadgeSaveData.Home;
				break;
			case eButton.Tournament:
				isVisibleAttentionBadge = this.m_BadgeSaveData.Tournament;
				break;
			case eButton.Servant:
				isVisibleAttentionBadge = this.m_BadgeSaveData.Servant;
				break;
			case eButton.Shop:
				isVisibleAttentionBadge = this.m_BadgeSaveData.Shop;
				break;
			case eButton.Gacha:
				isVisibleAttentionBadge = this.m_BadgeSaveData.Gacha;
				break;
			case eButton.Guild:
				isVisibleAttentionBadge = this.m_BadgeSaveData.Guild;
				break;
			}
            footer.SetVisibleAttentionBadge(isVisibleAttentionBadge);
        }

    }

	public static Menu_Footer Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// True while any footer button's animation is still playing.
	/// </summary>
	public bool isPlayingButton { get {
			foreach (var m in this.m_buttons){
				if( m.IsPlaying() ){
					return true;
				}
			}
			return false;
		}
	}

	public void SetTickerArea(TickerNameList.TickerArea tickerArea)
	{
	}

	public void StopTicker()
	{
	}

	public void SetActive(bool isActive, TickerNameList.TickerArea tickerArea = TickerNameList.TickerArea.NONE, bool isReleaseCallback = true)
	{
		if (this != null)
		{
			gameObject.SetActive(isActive);

			// Dropping the callback on hide keeps a stale handler from firing when the footer is
			// shown again.
			if (!isActive && isReleaseCallback)
			{
				this.SetClickCallback(null);
			}
		}
	}

	public void SetActive(bool isActive, bool isReleaseCallback)
	{
		this.SetActive(isActive, TickerNameList.TickerArea.NONE, isReleaseCallback);
	}

	public void SetButtonEnable(bool isActive)
	{
		foreach (var button in m_buttons){
			button.enabled = isActive;
			button.ButtonSwitch.enabled = isActive;
			button.ButtonSwitch.SetInteractable(isActive);
		}
	}

	public void SetCurrentButton(eButton btn)
	{
		this.m_current = btn;
		this.SetActiveButtonCurrentObject(btn, true);
	}

	public void SetClickCallback(System.Action<eButton> onClick)
	{
		this.m_onButtonClickCallback	= onClick;
	}

	public eButton GetCurrentButton()
	{
		return m_current;
	}

	public bool IsActiveButton(eButton btnCode)
	{
		// Indexes by enum value, relying on m_buttons following eButton order.
		return this.m_buttons[(int)btnCode].IsButtonActive();
	}


	void Awake()
	{
		// A second instance reports through SingletonError and returns before registering itself
		// or wiring any button.
		if (m_instance != null)
		{
			SingletonError.MultipleError(this, true);
			return;
		}

		// MAX marks that no button is current until the first SetCurrentButton.
		m_current = eButton.MAX;
		m_instance = this;

		this.SetupButton(eButton.Home);
		this.SetupButton(eButton.Tournament);
		this.SetupButton(eButton.Gacha);
		this.SetupButton(eButton.Guild);
		this.SetupButton(eButton.Shop);
		this.SetupButton(eButton.Servant);

		// The footer starts hidden until a scene calls SetActive(true).
		SetActive(false);
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance	= null;
		}
	}

    /// <summary>
    /// Both toggle states route to the same coroutine, so a press is handled the same whether the
    /// switch turns on or off.
    /// </summary>
    private void SetupButton(eButton btnCode, System.Action expandCallback = null)
	{
		m_buttons[(int)btnCode].ButtonSwitch.SetOnListener(
			() =>{
				StartCoroutine(ClickButton(btnCode, expandCallback));
		});

		m_buttons[(int)btnCode].ButtonSwitch.SetOffListener(
			() =>{
				StartCoroutine(ClickButton(btnCode, expandCallback));
		});
	}

	private IEnumerator ClickButton(eButton btnCode, System.Action expandCallback)
	{
		// The callback runs before the guard goes up and is then cleared, so each SetClickCallback
		// fires at most once.
		if (this.m_onButtonClickCallback != null)
		{
			this.m_onButtonClickCallback(btnCode);
			this.SetClickCallback(null);
		}

		m_raycastGuard.SetActive(true);
		yield return DeactiveShortcutAll(btnCode);

        // Waits for the pressed button's animation to finish before acting, while the raycast
        // guard blocks further taps.
        while ( m_buttons[ (int)btnCode ].IsPlaying() )
		{
			yield return null;
		}

		// An expand callback replaces the scene change; Awake passes none, so presses reach
		// OnClickButton.
		if (expandCallback == null)
		{
			OnClickButton(btnCode);
		}
		else
		{
			expandCallback();
		}

		m_raycastGuard.SetActive(false);
	}

	private void OnClickButton(eButton btn)
	{
		SceneChanger sceneChanger = SceneChanger.Instance;
		// A press during a scene transition or a fade is dropped, and the current button stays
		// unchanged.
		if (sceneChanger.IsTransition)
		{
			return;
		}

		if (FadeManager.Instance.IsPlayingFade)
		{
			return;
		}

		switch (btn)
		{
			case eButton.Home: 
				sceneChanger.Change("Home", null); 
				break;

			case eButton.Tournament: 
				sceneChanger.Change("Battle/Tournament", null); 
				break;

			case eButton.Gacha: 
				sceneChanger.Change("Gacha", null); 
				break;
			case eButton.Guild:
				sceneChanger.Change("Guild", null);
				break;
			case eButton.Shop: 
				sceneChanger.Change("Shop", null); 
				break;

			case eButton.Servant: 
				sceneChanger.Change("Servant", null); 
				break;
		}

		// The current marker only moves after a scene change has been requested.
		SetCurrentButton(btn);
	}

	private IEnumerator DeactiveShortcutAll(eButton nowButton)
	{
		List<IEnumerator> es = new List<IEnumerator>(10);

		while (es.Count > 0)
		{
			for (int i = 0; i < es.Count; i++)
			{
				if (!es[i].MoveNext())
				{
					es.RemoveAt(i--);
				}
			}

			yield return null;
		}
	}

	private void SetActiveButtonCurrentObject(eButton btn, bool isActive)
	{
		for (int i=0; i<m_buttons.Length; ++i)
		{
			// Marks as current each button whose code equals btn and clears every other one.
			m_buttons[i].SetCurrent(m_buttons[i].GetBtnCode() == btn);
		}
	}

}
