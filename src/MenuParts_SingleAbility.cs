/*
 * Shows a card's single ability panel: the title, the required material name, an orb icon by
 * rarity, the owned orb count against what the next level needs, and a gauge. Setup fills all of
 * this from the user card data and the master tables. The release and power-up buttons open a
 * shared popup, which reports success through a callback. On success the header reloads and a
 * coroutine raises the level, plays a sound and effects, waits a delay, then runs Setup again so
 * the panel shows the new level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using Scramble.Game.Sound;

using Norberex.BaseSystem.Sound;
using Scramble.Game.Servant.UI;

public class MenuParts_SingleAbility : MonoBehaviour {
  /// <summary>
  /// The not-released object is shown while the level is 0, and the power-up object once the level
  /// is above 0; Setup switches between them.
  /// </summary>
  [SerializeField]
  private GameObject m_NoReleaseModeObject;
  [SerializeField]
  private GameObject m_PowerUpModeObject;
  /// <summary>
  /// Activated through SetButtonMode when Setup is called with buttonOff true.
  /// </summary>
  [SerializeField]
  private GameObject m_ButtonOffModeObject;

  [SerializeField]
  private Text m_TitleText;
  [SerializeField]
	private Color m_TitleTextCloseColor;
	[SerializeField]
	private Color m_TitleTextReleaseColor;
  [SerializeField]
  private Text m_ItemNameText;
  [SerializeField]
  private Text m_CountText;
  [SerializeField]
  private Image m_OrbImage;
  /// <summary>
  /// Indexed by rarity in GetOrbImage: 0 NORMAL, 1 RARE, 2 SUPERRARE, 3 ULTIMATERARE, so at least
  /// four entries are needed.
  /// </summary>
  [SerializeField]
  private Sprite[] m_OrbImageSources;

  [SerializeField]
  private UGUIGuage m_Guage;
  [SerializeField]
  private GameObject m_GuageFullEffect;

  [SerializeField]
  private Button m_ReleaseButton;
  [SerializeField]
  private Button m_PowerUpButton;
  [SerializeField]
  private Button m_InfoButton;

  [SerializeField]
  private GameObject[] m_PowerUpEffects;
  [SerializeField]
  private GameObject[] m_ReleaseEffects;

	/// <summary>
	/// Seconds EffectPlayWait waits after switching on the release or power-up effects, before it
	/// refreshes the panel through Setup.
	/// </summary>
	[SerializeField]
	private float m_ReleaseEffectDalay = 1.4f;
	[SerializeField]
	private float m_PowerUpEffectDalay = 1.4f;

	[SerializeField]
  private MenuParts_KeywardDescriptionPopup m_DescriptionPopup;

  [SerializeField]
  private string m_SingleAbilityDescriptionTitle = "シングルアビリティ詳細";

  [SerializeField]
  private AbilityPowerUpPopup m_SingleAbilityPopup;

  /// <summary>
  /// Set by Setup and read by the button handlers and the coroutine, so Setup must run before any
  /// button press; the coroutine raises the level on this same object.
  /// </summary>
  private UserCardData m_UserCardData;
  private SingleAbilityMasterData m_AbilityMaster;

	/// <summary>
	/// Set at the start of EffectPlayWait and cleared only at the start of Setup, so both buttons
	/// stay blocked until the coroutine's final Setup call.
	/// </summary>
	private bool m_isPowerUpEffectPlaying;
  /// <summary>
  /// True once the next level would exceed 5, so power-up presses are ignored at max level.
  /// </summary>
  private bool m_PowerUpButtonOff;
  private void Start() {
    m_ReleaseButton.onClick.AddListener(this.OnPushReleaseButton);
    m_PowerUpButton.onClick.AddListener(this.OnPushPowerUpButton);
    m_InfoButton.onClick.AddListener(this.OnPushInfoButton);
  }

  /// <summary>
  /// With buttonOff true, Setup shows the off overlay and stops after the title and item name.
  /// effectOff hides any effects still showing; the coroutine passes false so the effects it just
  /// started stay visible.
  /// </summary>
  public void Setup(UserCardData userData ,bool buttonOff = false,bool effectOff = true) {
		m_isPowerUpEffectPlaying = false;

		m_UserCardData = userData;
    m_AbilityMaster = userData.GetCardMaster().GetUnitMaster().GetSingleAbility();

    int singleAbilityNowLevel = userData.Single_Ability_Level;

    if (m_AbilityMaster != null) {
      m_TitleText.text = m_AbilityMaster.GetAbilityTitle(singleAbilityNowLevel);
    }
    this.m_ItemNameText.text = GetItemName(userData.rarity);

		if (effectOff) {
			foreach (var o in m_ReleaseEffects) {
				o.SetActive(false);
			}
			foreach (var o in m_PowerUpEffects) {
				o.SetActive(false);
			}
		}

    // Runs before both early returns, so the overlay state is updated even when the rest of the
    // panel is skipped.
    this.SetButtonMode(buttonOff);
		if (buttonOff) {
			return;
		}

    // With no ability master, the orb image, counts, gauge and mode objects keep whatever state
    // they had before.
    if (m_AbilityMaster == null) {
      return;
    }
    m_OrbImage.sprite = GetOrbImage(userData.rarity);

    UserSingleAbilityMaterials matData = UserSingleAbilityMaterials.GetDataWithRarity(userData.rarity);
    // A rarity with no material record counts as zero owned orbs.
    int nowMatOrbCount = matData != null ? matData.quantity : 0;

    int necessaryLevel = userData.Single_Ability_Level + 1;
    int necessaryOrbCount = 0;

    // Level 5 is the cap. At level 4, necessaryLevel is 5 and the level-5 table row gives the
    // cost. At level 5, necessaryLevel is 6 and the max-level branch runs.
    if (necessaryLevel <= 5)
    {
        necessaryOrbCount = SingleAbilityLevelTablesMasterData.GetDataAtRarityAndLevel(userData.rarity, userData.Single_Ability_Level + 1).need_orb;
        SetParameter(m_CountText, nowMatOrbCount, necessaryOrbCount);
        // Example: 3 owned orbs against a cost of 5 gives "3 / 5" in white, the gauge at 3 on a 0
        // to 5 range, and the full effect off.
        m_Guage.ForceSetGuageValue(nowMatOrbCount,0,necessaryOrbCount);

        m_GuageFullEffect.SetActive(nowMatOrbCount >= necessaryOrbCount);

        m_PowerUpButtonOff = false;
        foreach (var image in m_PowerUpButton.GetComponentsInChildren<ScrambleImage>()) {
          image.grayscaleMode = false;
        }
    }
    else
    {
        // necessaryOrbCount is still 0 here. Owning 12 orbs shows "12 / 0", and the text turns
        // yellow because any count is at least 0.
        SetParameter(m_CountText, nowMatOrbCount, necessaryOrbCount);
        m_Guage.ForceSetGuageValue(0);
        m_GuageFullEffect.SetActive(false);

        m_PowerUpButtonOff = true;
        foreach (var image in m_PowerUpButton.GetComponentsInChildren<ScrambleImage>()) {
          image.grayscaleMode = true;
        }
    }

    // ボタンの切り替え
    var isRelease  = userData.single_ability_level > 0;
    m_NoReleaseModeObject.SetActive(!isRelease);
    m_PowerUpModeObject.SetActive(isRelease);
    if (isRelease)
    {
      m_TitleText.color = m_TitleTextReleaseColor;
    }
    else
    {
      m_TitleText.color = m_TitleTextCloseColor;
    }

  }

  /// <summary>
  /// Writes the counts with thousands separators, so 1234 and 50 become "1,234 / 50". The text
  /// turns yellow once now reaches max and is white otherwise; a null Text is skipped.
  /// </summary>
  private void SetParameter(Text str , int now,int max) {

    if(str == null) {
      return;
    }

    str.text = string.Format("{0:#,0} / {1:#,0}",now,max);

    if(now >= max) {
      str.color = Color.yellow;
    }else {
      str.color = Color.white;
    }
  }

  /// <summary>
  /// Adds a fixed label before the material master's name, looked up by the rarity's integer value.
  /// </summary>
  private string GetItemName(CardMasterData.eRarity rarity) {
    var data = SingleAbilityMaterialsMasterData.GetMaster((int)rarity);

    return "必要素材：" + data.name;
  }

  /// <summary>
  /// Any rarity outside the four cases returns a null sprite.
  /// </summary>
  private Sprite GetOrbImage(CardMasterData.eRarity rarity) {
    Sprite target= null;

    switch (rarity) {
      case CardMasterData.eRarity.NORMAL:
        target = m_OrbImageSources[0];
        break;
      case CardMasterData.eRarity.RARE:
        target = m_OrbImageSources[1];
        break;
      case CardMasterData.eRarity.SUPERRARE:
        target = m_OrbImageSources[2];
        break;
      case CardMasterData.eRarity.ULTIMATERARE:
        target = m_OrbImageSources[3];
        break;
    }

    return target;
  }

  /// <summary>
  /// メニュー表示の為に
  /// </summary>
  /// <param name="isOff"></param>
  private void SetButtonMode(bool isOff) {
    this.m_ButtonOffModeObject.SetActive(isOff);
  }

  /// <summary>
  /// Opens the popup in power-up mode (true), with the power-up effect as its result callback.
  /// </summary>
  private void OnPushPowerUpButton() {
    if(!m_isPowerUpEffectPlaying && !m_PowerUpButtonOff) {
      m_SingleAbilityPopup.Setup(m_UserCardData, true, OnPowerUpEffectPlay);
    }
  }

  /// <summary>
  /// Release checks only the effect flag, because before release the power-up max-level state does
  /// not apply. It also starts the first-time single ability tutorial.
  /// </summary>
  private void OnPushReleaseButton() {
		if (!m_isPowerUpEffectPlaying) {
			m_SingleAbilityPopup.Setup(m_UserCardData, false, OnReleaseEffectPlay);
			TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.SINGLE_ABILITY);
    }
  }

	/// <summary>
	/// The popup calls this with its result; false does nothing.
	/// </summary>
	private void OnReleaseEffectPlay(bool isRelease) {
		if (isRelease) {
			Menu_Header.Instance.Reload(true);
			this.StartCoroutine(EffectPlayWait(true));
		}
	}

	private void OnPowerUpEffectPlay(bool isPowerUp) {
		if (isPowerUp) {
			Menu_Header.Instance.Reload(true);
			this.StartCoroutine(EffectPlayWait(false));
		}
  }

  /// <summary>
  /// Raises the level on the cached card data so the closing Setup draws the new level without
  /// fetching data again.
  /// </summary>
  private IEnumerator EffectPlayWait(bool isRelease) {

		m_isPowerUpEffectPlaying = true;

		m_UserCardData.single_ability_level++;

		if (isRelease) {
      SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.SINGLEABILITY_OPEN));

      // Effects are switched off before being switched on, so any that are still active go through
      // enabling again and restart.
      foreach (var o in m_ReleaseEffects) {
        o.SetActive(false);
      }


      foreach (var o in m_ReleaseEffects) {
        o.SetActive(true);
      }
      yield return new WaitForSeconds(m_ReleaseEffectDalay);

    } else {
      SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.SINGLEABILITY_POWERUP));

      foreach (var o in m_PowerUpEffects) {
        o.SetActive(false);
      }

      foreach (var o in m_PowerUpEffects) {
        o.SetActive(true);
      }

      yield return new WaitForSeconds(m_PowerUpEffectDalay);
    }

    // effectOff is false so the effects just started are not hidden; Setup also clears
    // m_isPowerUpEffectPlaying.
    this.Setup(m_UserCardData, false,false);

	}

  /// <summary>
  /// Reads the ability title and description for the current level from m_AbilityMaster.
  /// </summary>
  private void OnPushInfoButton() {
    SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE));

    m_DescriptionPopup.Open(m_SingleAbilityDescriptionTitle,
      m_AbilityMaster.GetAbilityTitle(m_UserCardData.single_ability_level), m_AbilityMaster.GetAbilityDescription(m_UserCardData.single_ability_level));

  }
}
