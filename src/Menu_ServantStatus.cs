/*
 * Runs the servant status screen for one user card. Setup activates the screen, stores the close
 * and skin-change callbacks, and fills the card information, parameter, single ability and
 * power-up panels, along with an optional collab background and a new-skin badge. m_eOpenWindow
 * records the open sub-window; in this code only the card view sets it. Back first closes an open
 * sub-window, and only a second press closes the screen, calling the close callback one frame
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System;
using System.Linq;

using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;

using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Sound;


public class Menu_ServantStatus : MonoBehaviour {
  public enum eOpenWindow {
    None,
    Card,
    Parameter,
    Popup_Status
  }

  /// <summary>
  /// Buttons wires only Back, GetDescription and Card, so OnClickButton handles only those three.
  /// </summary>
  private enum eButton {
    Back,
    Card,
    Parameter,
    Ability,
    Popup_Status,
    GetDescription
  }



  [Serializable]
  private class Buttons {

    [SerializeField]
    private Button m_backButton;
    [SerializeField]
    private Button m_GetDescriptionInfo;
    [SerializeField]
    private Button m_cardUp;

    /// <summary>
    /// Each call adds another set of listeners without removing any; Awake calls it once.
    /// </summary>
    public void Setup(Action<eButton> onClickButton) {

      this.m_backButton.onClick.AddListener(() => onClickButton(eButton.Back));
      this.m_GetDescriptionInfo.onClick.AddListener(() => onClickButton(eButton.GetDescription));
      this.m_cardUp.onClick.AddListener(() => onClickButton(eButton.Card));
    }
  }

  [SerializeField]
  private Buttons m_buttons;

  [SerializeField]
  private MenuParts_ServantStatusCardInformation m_CardInformation;
  [SerializeField]
  MenuParts_ServantParameterView m_ParameterView;
  [SerializeField]
  private MenuParts_SingleAbility m_Ability;
  [SerializeField]
  private MenuParts_ServantStatusPowerUp m_PowerUp;


  [SerializeField]
  MenuParts_ServantStatusCard m_cardMenu;


  [SerializeField]
  private GameObject m_RaycastBlocker;

  [SerializeField]
  private Image m_BackGroundImage;

  [SerializeField]
  private GameObject m_newSkinBadge;
  //============================================================
  // Status Members 
  private Action m_closeCallBack;
  private UserCardData m_nowUserData;
  private CardMasterData m_nowMasterData;
  private eOpenWindow m_eOpenWindow;
  /// <summary>
  /// Passed as buttonOff to the ability and power-up panels so their action buttons show the off
  /// state.
  /// </summary>
  private bool m_PowerupOffMode;
  //============================================================
  // Status Methode

  private Action<UserCardData> m_onSkinChange;

  public eOpenWindow openWindow {
    get {return m_eOpenWindow;}
  }

  /// <summary>
  /// Turns the raycast blocker off so a screen that was closed earlier accepts input again.
  /// </summary>
  public void Setup(UserCardData userData,Action closeCallBack,Action<UserCardData> onSkinChange,bool powerupOff = false) {
    this.gameObject.SetActive(true);

    m_closeCallBack = closeCallBack;
    m_onSkinChange = onSkinChange;
    m_eOpenWindow = eOpenWindow.None;
    m_PowerupOffMode = powerupOff;
    m_RaycastBlocker.SetActive(false);

    SetupCardDetail(userData);
    SetupBackGround(userData);
    SetupNewSkinBadge(userData);
    
  }

  private void SetupCardDetail(UserCardData userData) {
    // A card view left open from an earlier card is closed before the new data is shown.
    this.CloseSubWindow();

    m_nowUserData = userData;
    m_nowMasterData = m_nowUserData.GetCardMaster();
    UpdateCardInformation();
    UpdateParameter(m_nowUserData);
    UpdateAbilityParameter(m_nowUserData);
    UpdatePowerUpParameter(m_nowUserData);
  }

  private void SetupBackGround(UserCardData userData)
  {
    Sprite setSprite = AssetManager.Instance.GetSingleAsset(userData.GetCardMaster().collabo_bg_image_path, typeof(Sprite)) as Sprite;

    // If the card has no collab background sprite, the background image is hidden.
    if (setSprite == null)
    {
      m_BackGroundImage.gameObject.SetActive(false);
      return;
    }

    m_BackGroundImage.gameObject.SetActive(true);
    m_BackGroundImage.sprite = AssetManager.Instance.GetSingleAsset(userData.GetCardMaster().collabo_bg_image_path, typeof(Sprite)) as Sprite;
  }

  private void SetupNewSkinBadge(UserCardData userData)
  {
    var userSkinData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserSkinData)
      .GetDataAll<UserSkinData>();

    //スキンマスターデータの取得
    var cardSkinMasters = SkinMasterData.GetMasterALL().Where(w => w.card_id == userData.card_id);

    // Finds the first skin of this card whose user skin record is flagged isNewAdding. The badge
    // shows if one exists.
    var newSkin = cardSkinMasters.FirstOrDefault(f => 
      userSkinData.FirstOrDefault(userSkin => {if (userSkin.skin_id == f.id) return userSkin.isNewAdding;return false;}) != null);

    if (newSkin == null)
    {
      m_newSkinBadge.SetActive(false);
    }
    else
    {
      m_newSkinBadge.SetActive(true);
    }
  }

  private void Awake() {
    m_buttons.Setup(OnClickButton);
  }

  void OnClickButton(eButton btn) {
    switch (btn) {
    case eButton.Back:
      CloseStatus();
      break;
    case eButton.GetDescription:
      onPushGetDescriptionButton();
        break;
    case eButton.Card:
      OpenCardDisplay();
      break;
    }
  }
	private void CloseSubWindow() {
		// Only the card view has a close action; any other value does nothing and leaves
		// m_eOpenWindow as it is.
		switch (m_eOpenWindow) {
		case eOpenWindow.Card:
			this.CloseCardDisplay();
			break;
		default:
			break;
		}
	}

  private void UpdateCardInformation() {
    if (m_CardInformation != null) {
      m_CardInformation.Setup(m_nowUserData, m_nowMasterData, MenuConfig_OutGameCard.Instance,OpenCardDisplay);
    }
  }

  private void UpdateParameter(UserCardData userData) {
    m_ParameterView.SetParameter(userData,false);
  }

  private void UpdateAbilityParameter(UserCardData userData) {

    var card = userData.GetCardMaster();

    // Servant, magic and artifact cards show the ability panel, experience and evolution cards
    // hide it, and any other type leaves it unchanged.
    switch(card.card_type_enum) {
      case CardMasterData.eCardType.SERVANT:
      case CardMasterData.eCardType.MAGIC:
      case CardMasterData.eCardType.ARTIFACT:

        if (m_Ability != null) {
          m_Ability.gameObject.SetActive(true);
        }

        // シングルアビリティの表示
        if (m_Ability != null) {
          m_Ability.Setup(userData,m_PowerupOffMode);
        }
        break;

      case CardMasterData.eCardType.EXPERIENCE:
      case CardMasterData.eCardType.EVOLUTION:
        if (m_Ability != null) {
          m_Ability.gameObject.SetActive(false);
        }
        break;

    }

  }

  private void UpdatePowerUpParameter(UserCardData userData) {
    m_PowerUp.Setup(userData,m_PowerupOffMode);
  }


  public void CloseStatus() {

		// Back first closes an open sub-window and returns, so a second press is needed to close
		// the whole screen.
		if (m_eOpenWindow != eOpenWindow.None) {
			CloseSubWindow();
			return;
		}


    // The blocker stops input during the frame before the close callback runs.
    m_RaycastBlocker.SetActive(true);

    SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.CANCEL));
    StartCoroutine(CoCloseProcesses());
  }

  /// <summary>
  /// Waits one frame, then calls m_closeCallBack, which Setup must have set.
  /// </summary>
  private IEnumerator CoCloseProcesses() {

    yield return null;

    m_closeCallBack();
  }

  /// <summary>
  /// カードビューを表示
  /// </summary>
  private void OpenCardDisplay() {

    // Pressing while the card view is open closes it, so the button works as a toggle.
    if (m_eOpenWindow == eOpenWindow.Card)
    {
      CloseCardDisplay();
      return;
    }

    if (m_eOpenWindow != eOpenWindow.None) {
    	CloseSubWindow();
		}

    SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));

    m_cardMenu.gameObject.SetActive(true);
    // The card view gets CloseCardDisplay as its close action and OnChangeSkin for skin changes.
    m_cardMenu.Setup(this.m_nowUserData, this.m_nowMasterData, MenuConfig_OutGameCard.Instance, CloseCardDisplay, OnChangeSkin);

    var cardSkinMasters = SkinMasterData.GetMasterALL().Where(w => w.card_id == m_nowUserData.card_id);

    // Viewing the card clears the new flag on every skin of this card, matching the badge being
    // hidden below.
    foreach (var item in cardSkinMasters)
    {
      UserSkinData.RemoveNewAddingUserSkinId(item.id);
    }

    m_newSkinBadge.SetActive(false);

    m_CardInformation.SetCardDisplayView(true);

    m_eOpenWindow = eOpenWindow.Card;

  }

  private void CloseCardDisplay() {

    m_CardInformation.SetCardDisplayView(false);

    m_cardMenu.gameObject.SetActive(false);

    SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.CANCEL));


    if (m_CardInformation != null) {
       // Runs Setup again so the info panel shows m_nowUserData, which OnChangeSkin may have
       // replaced.
       m_CardInformation.Setup(this.m_nowUserData, this.m_nowMasterData, MenuConfig_OutGameCard.Instance, OpenCardDisplay);

    }
    m_eOpenWindow = eOpenWindow.None;
  }

  private void onPushGetDescriptionButton()
  {
    AlertMessage.Instance.PlayAlert(this.m_nowMasterData.how_to_obtain);

  }

  private void OnChangeSkin(UserCardData cardData)
  {
    // Later refreshes, such as CloseCardDisplay, use the card data for the new skin.
    this.m_nowUserData = cardData;
    this.m_nowMasterData = m_nowUserData.GetCardMaster();
    if(m_onSkinChange != null)
    {
      m_onSkinChange(cardData);
    }
  }

}
