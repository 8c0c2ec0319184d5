/*
 * Fills the quest-detail reward counts: a guaranteed count, and a random-draw range taken from the
 * treasure boxes' lottery counts. Either block is hidden when its value is zero.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game;

namespace Scramble.Game.World.Common.Detail
{
	/// <summary>
	/// クエスト詳細でのクエスト報酬回数パーツ.
	/// </summary>
	public class MenuParts_QuestDetailRewardCount : MonoBehaviour
	{
		[SerializeField]
		private Text m_confirmText;

		[SerializeField]
		private Text m_randomText;


		[SerializeField]
		private GameObject m_confirmObj;

		[SerializeField]
		private GameObject m_randomObj;


		public void Setup(int confirmCount, TreasureBoxMasterData[] treasureBoxdatas)
		{
			m_confirmText.text = confirmCount.ToString();

			// The boxes array must be non-empty, since Min and Max throw on an empty sequence;
			// lottery counts {1,3,2} give min 1 and max 3.
			int minRand = treasureBoxdatas.Select(item => item.lottery_count).Min();
			int maxRand = treasureBoxdatas.Select(item => item.lottery_count).Max();

			string randStr = minRand.ToString();
			// Equal ends show one number, so {2,2} gives "2"; otherwise the range is shown, as in
			// "1～3".
			if (minRand != maxRand)
			{
				randStr += "～" + maxRand.ToString();
			}

			m_randomText.text = randStr;



			if (m_confirmObj != null && confirmCount == 0)
			{
				m_confirmObj.SetActive(false);
			}
			// Hidden when the smallest lottery count is 0, even if the largest is above 0.
			if (m_randomObj != null && minRand == 0)
			{
				m_randomObj.SetActive(false);
			}
		}
	}
}
