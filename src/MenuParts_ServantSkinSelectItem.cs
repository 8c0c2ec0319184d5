/*
 * Draws one skin choice for a card as a card preview, a name, a selection mark and a lock. A click
 * passes on a card record that carries this skin's id. Setup decides selection and locking from
 * whether the card is owned, which is a nonzero id, and whether the user's skin list holds this
 * skin. UpdateSelected re-marks the item after another skin is picked, and OnClickLock shows the
 * stored lock text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class MenuParts_ServantSkinSelectItem : MonoBehaviour {
    private const string NotPossessionAlertText = "未取得のカードのため、\nスキンを変更することはできません。";

	[SerializeField]
	private Text m_skinName			= null;
	[SerializeField]
	private GameObject m_selectedObject = null;
	[SerializeField]
	private GameObject m_lockObject = null;
	[SerializeField]
	private GameObject m_lockImageObject = null;
	[SerializeField]
	private CardView m_cardView		= null;

	private System.Action<UserCardData> m_onSkinSelect;
	private UserCardData m_userCardData;

	private bool m_isSelected;
	private string m_lockText;

	public void Setup(UserCardData userCardData, SkinMasterData data, System.Action<UserCardData> onSelect) {
		var hasCard = userCardData.id != 0;
		this.m_onSkinSelect = onSelect;
		// Selected only when the card is owned and its current skin is this one.
		this.m_isSelected = userCardData.skin_id == data.id && hasCard;
		// The skin id is set on a new UserCardData built from the given one, and that record is
		// what a click hands out.
		this.m_userCardData = new UserCardData(userCardData);
		this.m_userCardData.skin_id = data.id;
		this.m_cardView.Setup(m_userCardData, null, false);
		this.m_skinName.text = data.name;
		this.m_selectedObject.SetActive(m_isSelected);
		this.m_cardView.card.image.grayscaleMode = !m_isSelected;
		var userSkinData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserSkinData).GetDataAll<UserSkinData>();

		UserSkinData userSkin = userSkinData.FirstOrDefault(f => f.skin_id == data.id);

		// For an owned card, only a nonzero skin the user does not hold is locked, so skin 0 never
		// is; for an unowned card, every skin is locked.
		var lockActive = hasCard ? (data.id != 0 && userSkin == null) : true;
		this.m_lockObject.SetActive(lockActive);
		// An owned card, or a base or unheld skin, shows the skin's unlock condition. A held skin
		// on an unowned card shows the not-owned alert and hides the lock image.
		if (hasCard) {
			m_lockText = data.unlock_condition;
			m_lockImageObject.SetActive(true);
		} else if (data.id == 0 || userSkin == null) {
			m_lockText = data.unlock_condition;
			m_lockImageObject.SetActive(true);
		} else {
			m_lockText = NotPossessionAlertText;
			m_lockImageObject.SetActive(false);
		}
	}

	public void UpdateSelected(int selectedSkinId) {
		// Without card data the item counts as unselected.
		m_isSelected = m_userCardData != null
			? m_userCardData.skin_id == selectedSkinId
			: false;
		this.m_selectedObject.SetActive(m_isSelected);
		this.m_cardView.card.image.grayscaleMode = !m_isSelected;
	}

	public void OnClickSkinChange() {
		// Clicking the skin already selected does nothing.
		if (m_isSelected) {
			return;
		}
		if (m_onSkinSelect != null && m_userCardData != null) {
			m_onSkinSelect(m_userCardData);
		}
	}

	public void OnClickLock() {
		AlertMessage.Instance.PlayAlert(m_lockText);
	}
}
