using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.UGUI;
using Scramble.Game.Common;

namespace Scramble.Game.World.SubQuest
{
	/// <summary>
	/// サブクエスト詳細:報酬要素管理クラス.
	/// </summary>
	public class MenuParts_SubQuestDetailReward : MonoBehaviour
	{
		// アイテムアイコン
		[SerializeField] private MenuParts_ItemIcon m_itemIcon;
		// 報酬個数タイトルテキスト
		[SerializeField] private Text m_titleText;
		// 報酬個数テキスト
		[SerializeField] private Text m_rewardText;

		// 標準テキスト
		[SerializeField] private string m_titleStr = "クエストオールクリア報酬 {0}";

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="index"> 報酬の番号.</param>
		/// <param name="rewardId"> 報酬ID.</param>
		public void Setup( int index, int rewardId )
		{
			// タイトル設定
			m_titleText.text = string.Format(m_titleStr, index + 1);

			// 報酬を設定
			SetReward(rewardId);
		}

		/// <summary>
		/// 報酬設定処理.
		/// </summary>
		/// <param name="rewardId"> rewardId.</param>
		private void SetReward( int rewardId )
		{
			// 報酬をアイテムアイコンに設定
			m_itemIcon.SetupIconWithRewardId(rewardId);
			// 報酬データ取得
			RewardMasterData reward = RewardMasterData.GetMaster(rewardId);

			// アイテム名＋個数で報酬テキストを設定
			m_rewardText.text = m_itemIcon.ItemName + "×" + string.Format("{0:#,0}", reward.quantity);
		}
	}
}
