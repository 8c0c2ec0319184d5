/*
 * A slide-out plate that lists a card's skins in a recycled scroll list. Setup stores the card,
 * the skin array and the selection callback, fills the existing child items, hides the extras,
 * covers the plate when there is at most one skin, and resets the tween to its start. Open and
 * Close play the tween forward or back, ignore calls while it animates, and flip the switch button
 * when the tween finishes. A selection re-marks every item and forwards the new card record.
 * OnChangeItem refills items as the scroll list reuses them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Common.OutGame.PossessionCardListView;
using Scramble.Game.Master;

public class MenuParts_ServantSkinSelectPlate : MonoBehaviour {
	[SerializeField]
	private MenuParts_ButtonSwitch m_openCloseSwitchButton		= null;
	[SerializeField]
	private ScrollRect m_scrollRect							= null;
	[SerializeField]
	private YTweenPosition m_tweenPosition						= null;

	[SerializeField]
	private LoopScrollGroup			m_loopScrollGroup			= null;

	[SerializeField]
	private GameObject				m_disablePlate				= null;

	private SkinMasterData[]		m_skinData					= null;
	private System.Action<UserCardData> m_onSelectCallback;
	private int m_selectedSkinId;
	private UserCardData m_userCardData	= null;

	public void Setup( UserCardData userCardData, SkinMasterData[] skinData, System.Action<UserCardData> onSelect )
	{
		this.m_userCardData = userCardData;
		this.m_skinData = skinData;
		this.m_selectedSkinId = userCardData.skin_id;
		this.m_onSelectCallback = onSelect;

		//	スクロール
		var skinItems = m_loopScrollGroup.childs.Select(s => s.GetComponent<MenuParts_ServantSkinSelectItem>()).ToArray();
		// Children beyond the skin count are hidden, e.g. 6 children and 3 skins leave 3 filled
		// and 3 hidden.
		for (var i = 0; i < skinItems.Length; i++) {
			if (m_skinData == null || m_skinData.Length <= i) {
				skinItems[i].gameObject.SetActive(false);
				continue;
			}
			skinItems[i].Setup(m_userCardData, m_skinData[i], OnSelectSkin);
			skinItems[i].gameObject.SetActive(true);
		}

		// One entry means only the base skin, so there is nothing to change to.
		this.m_disablePlate.SetActive(m_skinData == null || m_skinData.Length <= 1);
		m_openCloseSwitchButton.SwitchButton( true );
		m_tweenPosition.gameObject.transform.localPosition = m_tweenPosition.From;
		// Removing first keeps repeated Setup calls from stacking handlers.
		m_loopScrollGroup.onChangeItem.RemoveAllListeners();
		m_loopScrollGroup.onChangeItem.AddListener(OnChangeItem);
	}

	public void Open()
	{
		// Same test as the cover in Setup, but here the player gets an alert.
		if (m_skinData == null || m_skinData.Length <= 1) {
			AlertMessage.Instance.PlayAlert("変更できるスキンがありません");
			return;
		}
		if( m_tweenPosition.IsAnimate )
		{
			return;
		}

		// Finish listeners are replaced on each open or close, so only the latest switch-button
		// action runs.
		m_tweenPosition.FinishEvent.RemoveAllListeners();
		m_tweenPosition.FinishEvent.AddListener(() =>
			{
				m_openCloseSwitchButton.SwitchButton( false );
			} );
		m_tweenPosition.ResetTween();
	}
	
	public void Close()
	{
		if( m_tweenPosition.IsAnimate )
		{
			return;
		}
		m_tweenPosition.FinishEvent.RemoveAllListeners();
		m_tweenPosition.FinishEvent.AddListener(() =>
			{
				m_openCloseSwitchButton.SwitchButton( true );
			} );
		m_tweenPosition.ReverseTween();
	}

	private void OnSelectSkin(UserCardData data) {
		// Later recycled items are set up from this record, so they mark the newly chosen skin as
		// selected.
		m_userCardData = data;
		var skinItems = m_loopScrollGroup.childs.Select(s => s.GetComponent<MenuParts_ServantSkinSelectItem>()).ToArray();
		foreach (var item in skinItems) {
			item.UpdateSelected(data.skin_id);
		}
		if (m_onSelectCallback != null) {
			m_onSelectCallback(data);
		}
	}

	private void OnChangeItem(int index, RectTransform rectTransform) {
		if (m_skinData == null) {
			rectTransform.gameObject.SetActive(false);
			return;
		}
		var gameObject = rectTransform.gameObject;
		// SetActive is called only when the active state would change; the lines below then stop
		// on an index past the end.
		if (gameObject.activeSelf != index < m_skinData.Length) {
			gameObject.SetActive(index < m_skinData.Length);
		}
		if (m_skinData.Length <= index) {
			rectTransform.gameObject.SetActive(false);
			return;
		}
		var skinItem = rectTransform.GetComponent<MenuParts_ServantSkinSelectItem>();
		var data = m_skinData[index];
		// Entries whose card_id is 0 are hidden instead of being set up.
		if (data.card_id != 0) {
			skinItem.Setup(m_userCardData, data, OnSelectSkin);
		} else {
			rectTransform.gameObject.SetActive(false);
		}
	}
}
