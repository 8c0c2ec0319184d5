/*
 * Shows a popup that switches between a rule panel and a non-rule panel. Open toggles the two
 * panels, hooks the close button to Close and opens the popup. Only in the rule case does it read
 * fixed battle levels from the constant master data, looked up by key, and write them into the
 * limited-level text.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Battle.Matching;
using Scramble.Game.Master;
using Scramble.Lib.Api;

public class Dialog_RoomConfirm : MonoBehaviour
{
    [SerializeField]
    private Button m_closeButton;
    [SerializeField]
    private GameObject m_ruleObj;
    [SerializeField]
    private GameObject m_notRuleObj;
    [SerializeField]
    private PopupRoot m_popup;

    [SerializeField]
    private Text m_limitedText;
    /// <summary>
    /// Composite format with placeholders {0} to {5}: first the player level, then the lord level,
    /// then four deck tiers in the order the text lists them. Open must pass exactly six arguments
    /// in this order.
    /// </summary>
    private readonly string m_limitedTextFormat = "各種のレベルを規定値に固定にします\n\nプレイヤーのレベルは下記に固定されます\n・プレイヤー｜レベル{0}\n\nデッキのレベルは下記に固定されます\n・ロード｜レベル{1}\n・ブロンズ｜レベル{2}\n・シルバー｜レベル{3}\n・ゴールド｜レベル{4}\n・レジェンダリー｜レベル{5}";

    public MatchingManager.eRule rule { get; private set; }
    private void Start()
    {
    }



    public void Open(bool isRule)
    {
        m_ruleObj.SetActive(isRule);
        m_notRuleObj.SetActive(!isRule);

        m_closeButton.onClick.AddListener(() =>
        {
            Close();
        });

        m_popup.Open();

        if (isRule)
        {
            // Each key is found with FirstOrDefault and its value is read directly. The values go
            // to string.Format as stored, with no parsing, so the text shows whatever the master
            // data holds.
            var limitedMaster = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).GetDataAll<ConstantMasterData>();

            var levelLine = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_user_level").value;
            var lordLine = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_lord_level").value;
            var line1 = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_rare1_card_level").value;
            var line2 = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_rare2_card_level").value;
            var line3 = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_rare3_card_level").value;
            var line4 = limitedMaster.FirstOrDefault(item => item.key == "battle_fixed_rare4_card_level").value;

            // Argument order matches the placeholders: user level to {0}, lord level to {1}, and
            // the rare1 to rare4 card levels to {2} through {5}.
            m_limitedText.text = string.Format(m_limitedTextFormat, levelLine, lordLine, line1, line2, line3, line4);
        }
    }

    private void Close()
    {
        m_popup.Close();
    }
}
