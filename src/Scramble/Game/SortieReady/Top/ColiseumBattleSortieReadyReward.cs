/*
 * Shows the coliseum reward panels: the reward for the current win count and the next one, each as
 * a treasure box icon with gold and soul totals summed from that box's treasure master rows. Setup
 * fills both panels from the win count before the latest battle, so a fresh win can be played out
 * later. OnRewardCountUp then counts the current panel up from the previous tier's totals to the
 * new ones. OnChangeReward either swaps the next panel for its end display or refreshes it. Both
 * later calls read the reward id, win count and status stored by Setup, so Setup must run first.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	/// <summary>
	/// コロシアムの報酬周り
	/// </summary>
	public class ColiseumBattleSortieReadyReward : MonoBehaviour
	{
		/// <summary>
		/// 報酬UIの集まり
		/// </summary>
		[System.Serializable]
		private class RewardObject
		{
			[SerializeField] private GameObject rewardObject;            // 報酬を内包するオブジェクト
			[SerializeField] private GameObject treasureBoxObj;          // 報酬の宝箱を内包するオブジェクト
			[SerializeField] private TreasureBoxIcon treasureBoxIcon;    // 宝箱Icon
			[SerializeField] private Button treasureBoxButton;             // 宝箱Button
			[SerializeField] private Text goldValueText;                 // 報酬金
			[SerializeField] private Text itemValueText;                 // 報酬魂
			[SerializeField] private GameObject endObject;               // 報酬がもう無い時の表示オブジェクト

			/// <summary>
			/// 報酬UIを出すか
			/// </summary>
			public bool activeRewardObject { set { rewardObject.SetActive(value); } }

			/// <summary>
			/// 報酬の宝箱ID。0を入れたらnullで表示させない
			/// </summary>
			public int treasureBoxId
			{
				set
				{
					// コロシアムランキングボスの特殊判定
					if (treasureBoxObj == null)
					{
						// When no box container is assigned in the inspector, the whole setter is
						// skipped and the icon and button stay as they were.
						return;
					}

					// An id of 0 hides the box, but the icon setup and click handlers below are
					// still set up with 0.
					treasureBoxObj.SetActive(value != 0);
					treasureBoxIcon.SetupWithMasterId(value);
					// Resolved once here and captured by the sound listener below.
					var res = SoundNameList.GetResource( SoundNameList.SE.DECIDE );
					// Setup and the count-up can both assign this property, so clearing first
					// stops extra sound plays and dialogs from piling up on each click.
					treasureBoxButton.onClick.RemoveAllListeners();
					treasureBoxButton.onClick.AddListener(() =>
					{
						SoundSystem.instance.Play(res);
					});
					treasureBoxButton.onClick.AddListener(() =>
					{
						// The lambda captures this assignment's id, so the dialog shows the box
						// that was set most recently.
						ScrambleDialogUtil.ShowDialog_TreasureBoxDetail(value);
					});
				}
			}

			/// <summary>
			/// 報酬金値
			/// </summary>
			public int goldValue { set { goldValueText.text = value.ToString(); } }

			/// <summary>
			/// 報酬魂値
			/// </summary>
			public int itemValue { set { itemValueText.text = value.ToString(); } }

			/// <summary>
			/// 報酬がもう無い時の表示ObjをActiveにするか
			/// </summary>
			public bool activeEndObject { set { if (endObject != null) endObject.SetActive(value); } }
		}


		/// <summary>
		/// Panel for the reward at the current win count.
		/// </summary>
		[SerializeField] private RewardObject m_reward;
		/// <summary>
		/// Panel for the following reward. It is replaced by its end display once the run is done.
		/// </summary>
		[SerializeField] private RewardObject m_nextReward;

		/// <summary>
		/// These three values are stored by Setup and read later by OnRewardCountUp and
		/// OnChangeReward.
		/// </summary>
		private int m_battleEventRewardId;
		private int m_winCount;
		private UserColiseumData.eStatus m_status;

		public void Setup(EventBattleData battleData, UserColiseumData userColiseumData, ColiseumBattleSortieReadyTop.eWinCode winCode)
		{
			m_battleEventRewardId = battleData.event_data.event_reward_id;
			// A missing user record counts as zero wins and status value 0.
			m_winCount = (userColiseumData == null)? 0 : userColiseumData.win_count;
			m_status = (UserColiseumData.eStatus)((userColiseumData == null) ? 0 : (int)userColiseumData.status_enum);

			int winCount = m_winCount;
			// After a fresh win the panels start one win behind. For example, win_count 3 with Win
			// shows the tiers for 2 wins, and OnRewardCountUp later moves the panel to 3.
			winCount -= ((winCode == ColiseumBattleSortieReadyTop.eWinCode.Win) ? 1 : 0);

			BattleEventAchievementRewardData rewardData = BattleEventAchievementRewardData.GetReward(m_battleEventRewardId, winCount);
			BattleEventAchievementRewardData nextRewardData = BattleEventAchievementRewardData.GetNextReward(m_battleEventRewardId, winCount);

			// 報酬UI設定
			SetRewardObject(rewardData, m_reward);
			SetRewardObject(nextRewardData, m_nextReward);

			// もし負けていたら次の報酬UIを制御をする
			if (m_status == UserColiseumData.eStatus.Done && winCode != ColiseumBattleSortieReadyTop.eWinCode.Win)
			{
				// After a battle that was not won and that left the run in Done, the next reward
				// panel gives way to the end display.
				m_nextReward.activeRewardObject = false;
				m_nextReward.activeEndObject = true;
			}
		}

		/// <summary>
		/// Fills one panel. Null data shows zero gold and soul and passes id 0, which hides the
		/// box.
		/// </summary>
		private void SetRewardObject(BattleEventAchievementRewardData data, RewardObject rewardObject)
		{
			if (data == null)
			{
				rewardObject.goldValue = 0;
				rewardObject.itemValue = 0;
				rewardObject.treasureBoxId = 0;
				return;
			}

			int treasureBoxId = data.treasure_box_id;
			RewardData rewardData = GetRewardData(treasureBoxId);
			rewardObject.treasureBoxId = treasureBoxId;
			rewardObject.goldValue = rewardData.gold;
			rewardObject.itemValue = rewardData.soul;
		}

		private struct RewardData
		{
			public int gold;
			public int soul;
		}


		/// <summary>
		/// 報酬のカウントアップ部分
		/// </summary>
		public void OnRewardCountUp()
		{
			StartCoroutine(RewardCountUpFlow());
		}

		/// <summary>
		/// Compares the tier one win back with the current tier, which matches the values Setup
		/// showed after a fresh win.
		/// </summary>
		private IEnumerator RewardCountUpFlow()
		{
			BattleEventAchievementRewardData prevData = BattleEventAchievementRewardData.GetReward(m_battleEventRewardId, m_winCount - 1);
			BattleEventAchievementRewardData nowData = BattleEventAchievementRewardData.GetReward(m_battleEventRewardId, m_winCount);
			RewardData prevRewardData = GetRewardData(prevData.treasure_box_id);
			RewardData nowRewardData = GetRewardData(nowData.treasure_box_id);

			// Switching the box first rebinds its click handlers to the new id before the numbers
			// count up.
			m_reward.treasureBoxId = nowData.treasure_box_id;

			// timer goes from 0 to 1 over totalTime seconds. At 60 fps each frame adds about
			// 0.011, which is roughly 90 frames.
			float totalTime = 1.5f;
			float timer = 0;

			var seCountup = SoundNameList.GetResource(SoundNameList.SE.COLISEUM_INCREMENT);
			// The looping sound keeps playing until the Stop after the loop.
			seCountup.isLoop = true;
			SoundSystem.instance.Play(seCountup);

			while (timer < 1)
			{
				timer += Time.deltaTime / totalTime;

				// The cast truncates. For example, Lerp from 100 to 200 at timer 0.505 gives
				// 150.5, shown as 150.
				m_reward.goldValue = (int)Mathf.Lerp(prevRewardData.gold, nowRewardData.gold, timer);
				m_reward.itemValue = (int)Mathf.Lerp(prevRewardData.soul, nowRewardData.soul, timer);

				yield return null;
			}

			SoundSystem.instance.Stop(seCountup, true);

			// The exact final assignment covers truncation and a last-frame timer past 1.
			m_reward.goldValue = nowRewardData.gold;
			m_reward.itemValue = nowRewardData.soul;
		}

		/// <summary>
		/// 負けは報酬欄スライドアクション
		/// </summary>
		public void OnChangeReward()
		{
			// Once the run is done there is no next reward, so the end display takes the panel's
			// place.
			if (m_status == UserColiseumData.eStatus.Done)
			{
				m_nextReward.activeRewardObject = false;
				m_nextReward.activeEndObject = true;
				return;
			}

			// Otherwise the panel shows the tier after the current win count. Only gold and soul
			// change here, and the box icon stays as Setup left it.
			BattleEventAchievementRewardData nextData = BattleEventAchievementRewardData.GetNextReward(m_battleEventRewardId, m_winCount);
			RewardData nextRewardData = GetRewardData(nextData.treasure_box_id);
			m_nextReward.goldValue = nextRewardData.gold;
			m_nextReward.itemValue = nextRewardData.soul;
		}

		/// <summary>
		/// Sums quantity over every treasure master row with this box id. Gold rows go into gold,
		/// Material and RandomSoul rows go into soul, and other types are ignored. For example,
		/// rows Gold 500, Material 3 and RandomSoul 2 give gold 500 and soul 5. Id 0 returns zeros
		/// without any lookup.
		/// </summary>
		private RewardData GetRewardData(int treasureBoxId)
		{
			RewardData rewardData = new RewardData();
			rewardData.gold = 0;
			rewardData.soul = 0;

			if (treasureBoxId == 0)
			{
				return rewardData;
			}

			var masterManager = ServerDataPool.Instance;
			TreasureBoxMasterData treasureBoxMaster = TreasureBoxMasterData.GetWithId(treasureBoxId);

			var list = masterManager.GetList(ServerDataPool.eDataType.TreasureMasterData) as TreasureMasterList;
			var searchTreasureMasterDatas = list.SearchAll("treasure_box_id", treasureBoxId) as TreasureMasterData[];

			int gold = 0;//取得予定の骨(untransrateded)
			int soul = 0;//取得予定の魂(material)
			foreach (TreasureMasterData obj in searchTreasureMasterDatas)
			{
				if (obj.type_enum == RewardMasterData.eRewardType.Gold)
				{
					gold += obj.quantity;
				}
				else if (obj.type_enum == RewardMasterData.eRewardType.Material || obj.type_enum == RewardMasterData.eRewardType.RandomSoul)
				{
					soul += obj.quantity;
				}
			}

			rewardData.gold = gold;
			rewardData.soul = soul;

			return rewardData;
		}
	}
}
