/*
 * Lets the player choose between the Limited and Unlimited battle rules and reports the choice
 * when the decide button is pressed. InitDataAndView must run first: it hooks both toggles, fills
 * the Limited explanation with six fixed levels read from the constant master data, stores the
 * caller's callback and wires the decide button. Each toggle change plays the configured sound
 * effect and re-reads the toggle group to update rule. Pressing decide passes the current rule to
 * the stored callback and then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Battle.Matching;
using System.Linq;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;

/// <summary>
/// バトルルール設定ダイアログ
/// </summary>
public class Dialog_BattleRoomRuleSelect : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField] Button m_decideBtn;
    [SerializeField] Text m_limitedText;
    [SerializeField] ToggleGroup m_toggleGroup;
    [SerializeField] Toggle m_limitedToggle = null;
    [SerializeField] Toggle m_unlimitedToggle = null;

    /// <summary>
    /// 選ばれたバトルルール
    /// </summary>
    public MatchingManager.eRule rule
    {
        get;
        private set;
    }

    /// <summary>
    /// 決定が押された時の処理
    /// </summary>
    public UnityEngine.Events.UnityEvent OnDecide
    {
        get
        {
            // Subscribers added through this property and the listener that InitDataAndView adds
            // both run on the same decide click.
            return m_decideBtn.onClick;
        }
    }

    /// <summary>
    /// バトルルールを確定した場合に呼び出されます。
    /// </summary>
    public System.Action<MatchingManager.eRule> OnUserDecideBatteRule;


    /// <summary>
    /// 選択した時になるSEのファイル名
    /// </summary>
    [SerializeField][Header("設定するSE")]SoundNameList.SE sound = SoundNameList.SE.DECIDE;

    /// <summary>
    /// The placeholders {0} to {5} are filled, in order, by the user, lord and rare1 to rare4
    /// levels. For example, a battle_fixed_user_level value of 100 produces the line
    /// "プレイヤー｜レベル100".
    /// </summary>
    readonly string m_limitedTextFormat = "各種のレベルを規定値に固定にします\n\nプレイヤーのレベルは下記に固定されます\n・" +
                                                       "プレイヤー｜レベル{0}\n\nデッキのレベルは下記に固定されます\n・" +
                                                       "ロード｜レベル{1}\n・" +
                                                       "ブロンズ｜レベル{2}\n・" +
                                                       "シルバー｜レベル{3}\n・" +
                                                       "ゴールド｜レベル{4}\n・" +
                                                       "レジェンダリー｜レベル{5}";

    public void InitDataAndView(System.Action<MatchingManager.eRule> pOnUserDecideBatteRule)
    {
        m_limitedToggle.onValueChanged.AddListener(OnToggleValueChange);
        m_unlimitedToggle.onValueChanged.AddListener(OnToggleValueChange);

        var constants = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).GetDataAll<ConstantMasterData>();

        // Each of the six keys is expected to be present, because .value is read directly from the
        // FirstOrDefault result.
        var param_Level = constants.FirstOrDefault(item => item.key == "battle_fixed_user_level").value;
        var param_Lord = constants.FirstOrDefault(item => item.key == "battle_fixed_lord_level").value;
        var param_Rare1 = constants.FirstOrDefault(item => item.key == "battle_fixed_rare1_card_level").value;
        var param_Rare2 = constants.FirstOrDefault(item => item.key == "battle_fixed_rare2_card_level").value;
        var param_Rare3 = constants.FirstOrDefault(item => item.key == "battle_fixed_rare3_card_level").value;
        var param_Rare4 = constants.FirstOrDefault(item => item.key == "battle_fixed_rare4_card_level").value;

        m_limitedText.text = string.Format(m_limitedTextFormat, param_Level, param_Lord, param_Rare1, param_Rare2, param_Rare3, param_Rare4);

        OnUserDecideBatteRule = pOnUserDecideBatteRule;

        // OnCloseAction is registered only after the callback has been stored, so the first click
        // already has the callback available.
        m_decideBtn.onClick.AddListener(OnCloseAction);
    }

    /// <summary>
    /// ルール選択ダイアログを閉じる時のアクション
    /// </summary>
    public void OnCloseAction()
    {
        if (OnUserDecideBatteRule != null)
        {
            // rule is whatever the last toggle change set.
            OnUserDecideBatteRule(rule);
        }

        OnClose(null);
    }

    /// <summary>
    /// トグル変化変化時
    /// </summary>
    void OnToggleValueChange(bool value)
    {
        // When the selection moves, both toggles raise this event, one with false and one with
        // true. The sound plays only for the toggle that was turned on.
        if (value)
        {
            // Stopping before playing restarts the sound effect when toggles are switched quickly.
            SoundSystem.instance.Stop(SoundNameList.GetResource(sound));
            SoundSystem.instance.Play(SoundNameList.GetResource(sound));
        }

        // The rule is read from the group's active toggle rather than from the event argument, so
        // every call leaves rule matching the group's current state.
        var toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();

        if (m_limitedToggle == toggle)
        {
            rule = MatchingManager.eRule.Limited;
        }
        else
        {
            // Any state other than the limited toggle being active gives Unlimited, including the
            // case where no toggle is active.
            rule = MatchingManager.eRule.Unlimited;
        }
    }


}
