/*
 * Fills the two unlock-condition lines of a sub-quest detail from a lord record: the quest that
 * must be cleared and the arena rank that must be reached. A missing lord, or a zero id or rank,
 * leaves the none text. Otherwise the names come from the quest and arena master data and are
 * placed through the serialized format strings.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.UGUI;
using Scramble.Game.Common;

namespace Scramble.Game.World.SubQuest
{
	/// <summary>
	/// サブクエスト詳細:順次解放要素管理クラス.
	/// </summary>
	public class MenuParts_SubQuestDetailRelease : MonoBehaviour
	{
		// クエスト
		[SerializeField] private Text m_questText;
		// バトル
		[SerializeField] private Text m_battleText;

		// なしつき
		[SerializeField] private string m_noneStr = "なし";
		// クエストつき
		[SerializeField] private string m_questStr = "{0} {1}クリア";
		// バトル到達
		[SerializeField] private string m_battleStr = "{0} 到達";

		/// <summary>
		/// セットアップ処理.
		/// </summary>
		/// <param name="lordID"> 武将ID.</param>
		public void Setup( int lordID )
		{
			LordMasterData lord = LordMasterData.GetMaster(lordID);
			if( lord == null )
			{
				m_questText.text = m_noneStr;
				m_battleText.text = m_noneStr;
				return;
			}

			// Each setter first writes the none text, so a value of 0 still overwrites text left
			// by an earlier Setup.
			SetQuestText(lord.open_previous_quest_id);
			SetBattleText(lord.open_max_arena_rank);
		}

		/// <summary>
		/// テキスト変更処理(クエスト).
		/// </summary>
		/// <param name="questDetailID"> クエスト詳細ID.</param>
		private void SetQuestText( int questDetailID )
		{
			// なしで初期化
			m_questText.text = m_noneStr;
			// なし判定
			if( questDetailID != 0 )
			{
				// クエスト詳細取得
				QuestDetailMasterAllData detail = QuestDetailMasterAllData.GetMaster(questDetailID);
				// クエスト取得
				QuestMasterAllData quest = QuestMasterAllData.GetMaster(detail.quest_id);
				// The detail record only links to its quest; the text uses the quest's order_text
				// as {0} and its name as {1}.
				string str = string.Format(m_questStr, quest.order_text, quest.name);
				// テキスト反映
				m_questText.text = str;
			}
		}

		/// <summary>
		/// テキスト変更処理(バトル).
		/// </summary>
		/// <param name="arenaRank"> アリーナランク.</param>
		private void SetBattleText( int arenaRank )
		{
			// なしで初期化
			m_battleText.text = m_noneStr;
			// なし判定
			if( arenaRank != 0 )
			{
				// 解放条件となるアリーナランク取得
				ArenaRankData arena = ArenaRankData.GetWithRank(arenaRank);
				string str = string.Format(m_battleStr, arena.name);
				// テキスト反映
				m_battleText.text = str;
			}
		}
	}
}
