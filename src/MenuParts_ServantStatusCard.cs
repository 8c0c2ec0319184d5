/*
 * A card status screen that previews skins and saves a changed skin to the server on close. Setup
 * builds the skin list with a base entry at index 0 followed by the card's skins in priority
 * order, then passes it to the skin plate and sets up the preview, voice and mask. Each pick
 * updates the preview and is remembered. Closing runs a coroutine that sends the change call only
 * for an owned card whose skin differs from the starting one, then runs the close callback.
 * m_apiProcessing blocks skin picks and repeated closes while that call runs.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class MenuParts_ServantStatusCard : MonoBehaviour {
	[SerializeField]
	private CardView m_CardView			= null;
	[SerializeField]
	private MenuParts_ServantSkinSelectPlate m_skinSelectPlate = null;

	[SerializeField]
	private Button m_CloseButton		= null;

	[SerializeField]
	private MenuParts_ServantStatusVoice m_voice = null;

	[SerializeField]
	private GameObject m_notPossessionMask = null;
	
	
	private Action m_onClose;
	private Action<UserCardData> m_onChangeSkin;
	private int m_skinId;
	private UserCardData m_changeSkinData;
	private bool m_apiProcessing;

	/// <summary>
	/// Setup
	/// </summary>
	public void Setup( UserCardData userData, CardMasterData masterData, MenuConfig_OutGameCard outGameCard,
		Action closeCallback, Action<UserCardData> onChangeSkin )
	{
		m_onChangeSkin = onChangeSkin;
		m_onClose = closeCallback;
		m_skinId = userData.skin_id;
		m_changeSkinData = null;
		
		m_CardView.Setup( userData, null, false );
		var skinMasterData = SkinMasterData.GetMasterALL().Where(w=>w.card_id == userData.card_id).OrderBy(o=>o.priority).ToArray();
		// One extra slot holds the base entry, e.g. 2 card skins give an array of 3.
		var data = new SkinMasterData[skinMasterData.Length + 1];
		var baseData = new SkinMasterData(userData);
		baseData.name = "通常";
		baseData.unlock_condition = "カードを入手すると開放";
		data[0] = baseData;
		Array.Copy(skinMasterData, 0, data, 1, skinMasterData.Length);
		m_voice.Setup(userData.GetUnitMaster());
		// The voice button is usable only for an owned card.
		m_voice.GetComponent<MenuParts_ButtonSwitch>().IsActiveButton = userData.id != 0;
		m_skinSelectPlate.Setup(userData, data, OnChangeSkin);
		UpdateNotPossessionMask(userData);
		this.m_CloseButton.onClick.RemoveAllListeners();
		this.m_CloseButton.onClick.AddListener( OnClose );
	}

	private void OnChangeSkin(UserCardData data) {
		if (m_apiProcessing)return;
		m_changeSkinData = data;
		m_CardView.Setup(data, null, false);
		m_voice.Setup(data.GetUnitMaster());
		UpdateNotPossessionMask(data);
		// An unowned card's pick updates the preview but is not forwarded.
		if (m_onChangeSkin != null && data.id != 0) {
			m_onChangeSkin(data);
		}
	}

	private void UpdateNotPossessionMask(UserCardData data) {
		// The mask covers the preview only when the card is unowned and the base skin is shown.
		m_notPossessionMask.SetActive(data.id == 0 && data.skin_id == 0);
	}

	//! @brief クローズボタンが押下されたら
	private void OnClose()
	{
		if (m_apiProcessing) return;
		StartCoroutine(ChangeSkin());
	}

	private IEnumerator ChangeSkin() {
		//	APIを直列で送りたいのでフラグ管理
		m_apiProcessing = true;

		if (m_changeSkinData != null
			&& m_changeSkinData.id != 0
			&& m_changeSkinData.skin_id != m_skinId) {
			//	スキン情報が変わっていたら送る
			yield return Apis.Api_ChangeSkin(m_changeSkinData.card_id, m_changeSkinData.skin_id);
		}
		// Cleared only after any skin call has finished, so a second close cannot send it again.
		m_apiProcessing = false;
		if (m_onClose != null) {
			m_onClose();
		}
	}
}
