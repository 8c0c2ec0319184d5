/*
 * Bottom section of the coliseum screen, set from the battle master and the user's coliseum
 * status. In status None it shows the start button with a key, stone or free marker and the number
 * of keys held. In status Done it shows the prize treasure box for the current win count instead.
 * Other statuses show neither. Callers attach handlers through the two write-only callback
 * properties, and SetSortieButtonEnable only greys the start button's image.
 */
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Under
{
	/// <summary>
	/// コロシアム下部分のUIの集まり
	/// </summary>
	public class ColiseumBattleSortieReadyUnder : MonoBehaviour
	{
		[Header("コロシアムを始めるボタン")]
		[SerializeField] private Button m_coliseumStartButton;					// コロシアムを始めるボタン
		[SerializeField] private GameObject m_coliseumStartKeyObj;				// ボタンに挿すカギ部分
		[SerializeField] private GameObject m_coliseumStartStoneObj;			// ボタンに挿すモリオンの石
		[SerializeField] private GameObject m_coliseumStartFreeObj;             // ボタンに挿す無料部分
		[SerializeField] private Text m_coliseumStartNeedStoneText;				// ボタンの下に表示するモリオンの石を使う場合に必要な数表示
		[SerializeField] private GameObject m_coliseumStartChallengeKeyObj;		// ボタンの下のカギテキストの文言を切り替えるためのオブジェクト
		[SerializeField] private GameObject m_coliseumStartCasualKeyObj;		// ボタンの下のカギテキストの文言を切り替えるためのオブジェクト

		[Header("鍵の所持数")]
		[SerializeField] private GameObject m_haveKeyPlateObj;					// 鍵の所持数表示
		[SerializeField] private Text m_haveKeyValueText;						// 鍵の所持数
		[SerializeField] private GameObject m_challengeKeyObj;					// 表示鍵オブジェクト
		[SerializeField] private GameObject m_casualKeyObj;						// 表示鍵オブジェクト

		[Header("宝箱")]
		[SerializeField] private GameObject m_treasureBoxObj;					// 賞品の宝箱
		[SerializeField] private TreasureBoxIcon m_treasureBoxIcon;				// 宝箱Icon
		[SerializeField] private Button m_treasureBoxOpenButton;                // 宝箱開封を促すボタン
		[SerializeField] private Button m_treasureBoxIconOpenButton;            // 宝箱開封を促す宝箱アイコンボタン

		/// <summary>
		/// Ticket item ids for the two key types. A ticket that matches neither hides both key
		/// variants.
		/// </summary>
		[SerializeField] private int m_challengeKeyId = 4000;
		[SerializeField] private int m_casualKeyId = 4001;

		/// <summary>
		/// コロシアムボタンボタンを押した時のイベント
		/// </summary>
		public System.Action coliseumStartButtonCB
		{
			set
			{
				// Each assignment adds a listener instead of replacing the previous one.
				m_coliseumStartButton.onClick.AddListener(() => { value(); });
			}
		}

		/// <summary>
		/// 宝箱開封のボタンを押した時のイベント
		/// </summary>
		public System.Action treasureBoxOpenButtonCB
		{
			set
			{
				m_treasureBoxOpenButton.onClick.AddListener(() => { value(); });
				// The text button and the icon button fire the same callback.
				m_treasureBoxIconOpenButton.onClick.AddListener(() => { value(); });
			}
		}

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="battleData"></param>
		/// <param name="userColiseumData"></param>
		public void Setup(EventBattleData battleData, UserColiseumData userColiseumData)
		{
			gameObject.SetActive(true);
			// Null user data counts as status value 0.
			UserColiseumData.eStatus statusEnum = (UserColiseumData.eStatus)((userColiseumData == null) ? 0 : (int)userColiseumData.status_enum);

			// コロシアムを進めるボタン
			SetColiseumStartButton(statusEnum == UserColiseumData.eStatus.None, battleData);

			// 鍵の所持数
			SetHaveKeyPlate(statusEnum == UserColiseumData.eStatus.None, battleData);

			// 宝箱UI
			SetTreasureBox(statusEnum == UserColiseumData.eStatus.Done, battleData, userColiseumData);
		}

		public void SetSortieButtonEnable(bool isEnable)
		{
			// Only the grey look changes. The button's onClick listeners are left as they are.
			m_coliseumStartButton.GetComponent<ScrambleImage>().grayscaleMode = !isEnable;
		}

		/// <summary>
		/// 始めるボタン設定
		/// </summary>
		private void SetColiseumStartButton(bool isStatusNone, EventBattleData battleData)
		{
			// ボタンを無効化・表示
			// 完了状態ならボタンはもう使えないので非表示にする
			m_coliseumStartButton.gameObject.SetActive(isStatusNone);
			if (!isStatusNone)
			{
				return;
			}

			int keyId = battleData.ticket_id;

			// カギの種類に応じた文言へ変更
			m_coliseumStartChallengeKeyObj.SetActive(keyId == m_challengeKeyId);
			m_coliseumStartCasualKeyObj.SetActive(keyId == m_casualKeyId);

			bool isFirstFree = battleData.IsFirstCharengeFree;

			// カギ、モリオンの石、無料テキストの表示を解除
			// カギを持っているか
			int keyQuantity = UserItemData.GetQuantityWithItemId(keyId);

			// When the first try is free, only the free marker shows. Otherwise the key marker
			// shows if the key count is nonzero, else the stone marker. For example, 0 keys and
			// not free shows the stone, with the cost text below.
			m_coliseumStartKeyObj.SetActive(keyQuantity != 0 && !isFirstFree);
			m_coliseumStartStoneObj.SetActive(keyQuantity == 0 && !isFirstFree);

			m_coliseumStartFreeObj.SetActive(isFirstFree);
			// コストを表示
			m_coliseumStartNeedStoneText.text = battleData.cost.ToString();
		}

		/// <summary>
		/// 鍵の所持数設定
		/// </summary>
		/// <param name="isStatusNone"></param>
		/// <param name="battleData"></param>
		private void SetHaveKeyPlate(bool isStatusNone, EventBattleData battleData)
		{
			// The plate is hidden outside status None or when the first try is free. In the free
			// case the key type and count below are still set.
			m_haveKeyPlateObj.SetActive(isStatusNone && !battleData.IsFirstCharengeFree);
			if (!isStatusNone)
			{
				return;
			}

			int keyId = battleData.ticket_id;

			// カギの種類に応じた表示へ変更
			m_challengeKeyObj.SetActive(keyId == m_challengeKeyId);
			m_casualKeyObj.SetActive(keyId == m_casualKeyId);

			// カギの数を数える
			int keyQuantity = UserItemData.GetQuantityWithItemId(keyId);
			m_haveKeyValueText.text = keyQuantity.ToString();
		}

		/// <summary>
		/// 宝箱UIの設定
		/// </summary>
		/// <param name="isStatusDone"></param>
		/// <param name="battleData"></param>
		/// <param name="userColiseumData"></param>
		private void SetTreasureBox(bool isStatusDone, EventBattleData battleData, UserColiseumData userColiseumData)
		{
			m_treasureBoxObj.SetActive(isStatusDone);
			if (!isStatusDone)
			{
				return;
			}

			// Looks up the tier for the user's full win count. When there is no tier, the icon
			// keeps whatever box it had.
			BattleEventAchievementRewardData achievementData = BattleEventAchievementRewardData.GetReward(battleData.event_data.event_reward_id, userColiseumData.win_count);
			if(achievementData == null)
			{
				return;
			}

			int treasureBoxId = achievementData.treasure_box_id;
			m_treasureBoxIcon.SetupWithMasterId(treasureBoxId);
		}
	}
}
