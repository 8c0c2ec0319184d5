/*
 * Fills a coliseum win-progress gauge. Setup takes the win limit from the event battle data and
 * the win count from the user record, which counts as zero when that record is null. It then adds
 * limit−1 scale marks under an anchor, sets the gauge fill ratio, and writes the count and limit
 * into the progress format string.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Lib.Util;

using Scramble.Game.Master;

namespace Scramble.Game.SortieReady.Top
{
    public class ColiseumBattleSortieReadyProgress : MonoBehaviour
	{
		public void Setup(EventBattleData battleData, UserColiseumData userColiseumData)
		{
			int win_limit = battleData.win_limit;
			int winCount = (userColiseumData != null) ? userColiseumData.win_count : 0;
			this.SetScale(win_limit);
			// Casting both sides to float keeps the ratio fractional: 3 wins of a 5-win limit
			// gives 0.6 rather than 0.
			this.m_gauge.fillAmount = ((float)winCount / (float)win_limit);
			this.m_progressText.text = string.Format(this.m_progressStr, winCount, win_limit);
		}

		private void SetScale(int limit)
		{
			// The marks divide the bar into segments, so a limit of 5 clones four marks. Each call
			// adds new clones and removes none.
			for (int i = 0; i < limit - 1; i++)
			{
				GameObject scale = UnityEngine.Object.Instantiate<GameObject>(this.m_scaleObj);
				scale.SetActive(true);
				UGUIUtil.BindTransform(this.m_scaleAnchor, scale.transform);
			}
		}

		[SerializeField]
		private Image m_gauge;

		[SerializeField]
		private Transform m_scaleAnchor;

		[SerializeField]
		private GameObject m_scaleObj;

		[SerializeField]
		private Text m_progressText;

		/// <summary>
		/// Index 0 is the win count and index 1 the limit.
		/// </summary>
		[SerializeField]
		private string m_progressStr = "{0}/{1}戦";
	}
}
