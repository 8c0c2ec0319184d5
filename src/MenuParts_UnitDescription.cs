/*
 * Shows a card's description as novel text. Tapping a keyword link in it opens a popup with that
 * keyword's ability name and description. SetUp picks the popup title by card type: servant and
 * artifact cards use one title, magic cards another, and any other type keeps the current title.
 */
using UnityEngine;

using Norberex.BaseSystem.Sound;
using Utage;
using Scramble.Game.Master;
using Scramble.Game.Sound;

public class MenuParts_UnitDescription : MonoBehaviour {
  [SerializeField]
  private UguiNovelText m_DescriptionText;
  [SerializeField]
  private MenuParts_KeywardDescriptionPopup m_KeywardDescriptionPopup;

  [SerializeField]
  private string m_DescriptionWindowTitle = "特殊能力";
  [SerializeField]
  private string m_DescriptionServantTitle = "特殊能力";
  [SerializeField]
  private string m_DescriptionMagicTitle = "特殊効果";

  public void SetUp(CardMasterData cardMaster) {
    m_DescriptionText.text = cardMaster.description;
    if (cardMaster.isServant || cardMaster.isArtifact) {
      m_DescriptionWindowTitle = m_DescriptionServantTitle;
    } else if (cardMaster.isMagic) {
      m_DescriptionWindowTitle = m_DescriptionMagicTitle;
    }
  }

  public void OnPushKeyward(UguiNovelTextHitArea hitText) {
    SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));
    // The hit area's argument is parsed as an integer ability ID; int.Parse throws on text that is
    // not a number.
    var keywardID = int.Parse(hitText.Arg);
    var master = UnitAbilityMasterData.GetMaster(keywardID);

    m_KeywardDescriptionPopup.Open(m_DescriptionWindowTitle, master.name, master.description);
  }
}
