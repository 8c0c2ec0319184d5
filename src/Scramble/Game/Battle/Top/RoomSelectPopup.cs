/*
 * Popup for creating a room. Open reads six fixed-level values from the constant master data into
 * the limited-mode text. The two toggles set the rule that outside code reads when the decide
 * button fires.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.Top
{
    using Norberex.BaseSystem.Sound;

    public class RoomSelectPopup : MonoBehaviour
    {
        [SerializeField]
        Button m_decideBtn;

        [SerializeField]
        Text m_limitedText;

        [SerializeField]
        ToggleGroup m_toggleGroup;

        [SerializeField]
        Toggle m_limitedToggle;

        [SerializeField]
        Toggle m_unlimitedToggle;

        /// <summary>
        /// Sound played each time a toggle turns on.
        /// </summary>
        [SerializeField, Header("設定するSE")]
        SoundNameList.SE sound = SoundNameList.SE.DECIDE;

        [SerializeField]
        PopupRoot m_popup;

        #region プロパティ
        /// <summary>ルール</summary>
        public MatchingManager.eRule rule { get; private set; }
        #endregion

        // 設定上限レベルテキストフォーマット
        readonly string m_limitedTextFormat = "各種のレベルを規定値に固定にします\n\nプレイヤーのレベルは下記に固定されます\n・プレイヤー｜レベル{0}\n\nデッキのレベルは下記に固定されます\n・ロード｜レベル{1}\n・ブロンズ｜レベル{2}\n・シルバー｜レベル{3}\n・ゴールド｜レベル{4}\n・レジェンダリー｜レベル{5}";

        #region イベント
        /// <summary>決定</summary>
        public UnityEngine.Events.UnityEvent OnDecide { get { return m_decideBtn.onClick; } }
        #endregion

        /// <summary>
        /// Both toggles share one handler, which reads the group rather than its argument.
        /// </summary>
        private void Awake()
        {
            m_limitedToggle.onValueChanged.AddListener(OnToggleValueChange);
            m_unlimitedToggle.onValueChanged.AddListener(OnToggleValueChange);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            m_popup.Open();

            // Read fresh on every Open, so the text follows the pooled master data at that moment.
            var dataPool = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData);
            var list = dataPool.GetDataAll<ConstantMasterData>();

            // ランク毎に上限レベルを設定する
            var playerLimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_user_level").value;
            var lordLimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_lord_level").value;
            var rare1LimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_rare1_card_level").value;
            var rare2LimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_rare2_card_level").value;
            var rare3LimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_rare3_card_level").value;
            var rare4LimitLevel = list.FirstOrDefault(item => item.key == "battle_fixed_rare4_card_level").value;

            // Arguments fill {0} to {5} in order: player level, lord level, then the rare1 to
            // rare4 card levels.
            m_limitedText.text = string.Format(m_limitedTextFormat, playerLimitLevel, lordLimitLevel, rare1LimitLevel, rare2LimitLevel, rare3LimitLevel, rare4LimitLevel);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            m_popup.Close();
        }

        /// <summary>
        /// ON/OFFの切り替え処理
        /// </summary>
        /// <param name="value">Toggleの変更状態</param>
        void OnToggleValueChange(bool value)
        {
            if (value)
            {
                // 決定SE
                SoundSystem.instance.Stop( SoundNameList.GetResource( sound ), true, 0 );
                SoundSystem.instance.Play( SoundNameList.GetResource( sound ), null, 0 );
            }

            // Any toggle change lands here, including a toggle turning off. With no toggle active,
            // FirstOrDefault gives null and the rule becomes Unlimited.
            Toggle toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
            if (m_limitedToggle == toggle)
            {
                rule = MatchingManager.eRule.Limited;
            }
            else
            {
                rule = MatchingManager.eRule.Unlimited;
            }
        }
    }
}//namespace
