/*
 * Top section for event battles. Setup stores the mode and battle master data from the scene
 * arguments, then a coroutine fills the banner, next reward, special rule, title and detail
 * button, yielding a frame between steps. The next reward comes from the event's condition row and
 * the achievement reward row for the event's reward id whose phase matches that condition. The
 * icon is that row's reward table's first reward, and the count is the condition's remaining wins.
 * The detail button opens the event page for the event id the coroutine stores.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class EventBattleSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField] private ScrambleImage m_bannerImage;
		[SerializeField] private MenuParts_ItemIcon m_rewards;
		[SerializeField] private Button m_desableButton;
		[SerializeField] private SpecialRuleSortieReadyTopParts m_specialRule;
		[SerializeField] private Text m_title;
		[SerializeField] private Text m_rewardDescription;
		[SerializeField] private Text m_rewardNum;
		[SerializeField] private Text m_rewardArrivalAfter;
		[SerializeField] private Text m_rewardArrivalBattle;
		[SerializeField]private Norberex.UI.Button.CustomButton deatailButton;
		/// <summary>
		/// Set near the end of SetupQuestInfo and read by OnClickDetailButton.
		/// </summary>
		private int m_eventId;
		private int m_battleMode;
		private EventBattleData m_data;

		public override void Setup(Dictionary<string, object> sceneArg)
		{
			base.Setup(sceneArg);

			//モードの遷移
			object modeValue;
			// When a key is absent, the field keeps its previous value.
			if (sceneArg.TryGetValue("mode", out modeValue))
			{
				m_battleMode = (int)modeValue;
			}

			//マスタの渡し込み
			object masterValue;
			if (sceneArg.TryGetValue("battleMasterData", out masterValue))
			{
				m_data = (EventBattleData)masterValue;
			}

			StartCoroutine(SetupQuestInfo());
		}

		private void OnClickDetailButton()
		{
			var eventPageId = EventBattleData.GetEventPageId(m_eventId);
			var event_battle_data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventBattleData).GetDataAll<EventBattleData>();
			// A non-positive page id opens nothing.
			if (eventPageId <= 0)
			{
				return;
			}
			Scramble.Game.Event.EventPageManager.Instance.Setup(eventPageId);

		}

		private IEnumerator SetupQuestInfo()
		{
			//各種情報の取得
			var user = UserData.GetData();
			// Takes the first condition row whose event_id matches this battle's event.
			var condition = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventConditionData).GetDataAll<EventConditionData>().FirstOrDefault(x => x.event_id == m_data.event_id);
			// IsMatch compares the reward id as a string. Among the matches, the row whose phase
			// equals the condition's phase is taken.
			var achieveReward = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventAchievementRewardData)
				.GetDataAll<BattleEventAchievementRewardData>()
				.Where(x => x.IsMatch("battle_event_reward_id", m_data.event_data.event_reward_id.ToString()))
				.FirstOrDefault(x => x.phase == condition.phase);

			// Each yield spreads the setup over one more frame.
			yield return 0;

			//バナーの初期化
			var sprite = AssetManager.Instance.GetAsset( "singleassets/" + m_data.deck_image_path, typeof( Sprite ) ) as Sprite;
			if (sprite != null)
			{
				m_bannerImage.sprite = sprite;
			}
			yield return 0;

			//報酬の絵を出力
			if (achieveReward != null && achieveReward.id != 0)
			{
				var tableData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleEventRewardTableData)
					.GetDataAll<BattleEventRewardTableData>()
					.Where(x => x.IsMatch("battle_event_reward_table_id", achieveReward.battle_event_reward_table_id.ToString()))
					.FirstOrDefault();
				// Only reward_id1 of the reward table is shown as the icon.
				var icon = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RewardMasterData)
					.Search(tableData.reward_id1.ToString()) as RewardMasterData;

				m_rewards.SetupIconWithRewardMasterData(icon);
				m_rewardNum.text = condition.remained_next_reward_win_count.ToString();
			}
			else
			{
				m_rewardDescription.text = "全て獲得済み";
				m_rewardArrivalAfter.gameObject.SetActive(false);
				m_rewardArrivalBattle.gameObject.SetActive(false);
				m_rewardNum.gameObject.SetActive(false);
				m_rewards.gameObject.SetActive(false);
			}
			yield return 0;

			m_specialRule.Setup(m_data.static_deck_group_id, m_data.deck_rule_type);

			//イベントIDの保存
			m_eventId = m_data.event_id;

			//テキストの変更
			m_title.text = m_data.name;

			//クリエイティブ要望によるデッキ変更ボタンの逆無効化処理
			m_desableButton.enabled = false;
			// AddListener appends, so each Setup adds another handler to the button.
			deatailButton.onClick.AddListener(() => OnClickDetailButton());
		}
	}
}
