/*
 * Shows the special-rule panel: a deck line labelled by how many static decks belong to the group,
 * a level line labelled by rule type, and a no-condition marker when neither applies.
 */
using System.Linq;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class SpecialRuleSortieReadyTopParts : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_deckObj = null;

		[SerializeField]
		private Text m_deckText = null;


		[SerializeField]
		private GameObject m_levelObj = null;

		[SerializeField]
		private Text m_levelText = null;


		[SerializeField]
		private GameObject m_noneObj = null;
		

		public void Setup(int staticDeckGroupId, int levelRuleType)
		{
			// The panel is hidden while its parts are set and shown at the end, so it always
			// finishes active.
			gameObject.SetActive(false);
			
			int staticDeckCount = StaticDeckMasterData.GetMasterALL().Count(c => c.static_deck_group_id == staticDeckGroupId);

			// デッキ条件
			m_deckObj.SetActive(staticDeckCount > 0);
			m_deckText.text = DeckRule(staticDeckCount);


			// レベル条件
			m_levelObj.SetActive(0 < staticDeckCount || 1 < levelRuleType);
			m_levelText.text = LevelRule(levelRuleType);


			// 条件なし
			m_noneObj.SetActive(staticDeckCount == 0 && levelRuleType <= 1);
			
			
			gameObject.SetActive(true);
		}


		string DeckRule(int staticDeckCount)
		{
			// Example: 2 or more matching decks give 選択, exactly 1 gives 固定, and 0 gives なし.
			if (staticDeckCount > 1)
			{
				return "選択";
			}
			else if (staticDeckCount == 1)
			{
				return "固定";
			}
			return "なし";
		}

		string LevelRule(int levelRuleType)
		{
			switch(levelRuleType)
			{
				// Any type other than 2 or 3 falls through to 条件なし.
				case 2:
					return "トーナメント";
				case 3:
					return "固定";
			}
			return "条件なし";
		}
	}
}
