/*
 * Decides whether this result completes every crown mission and shows the final reward. Setup
 * computes isNowComplete and writes the reward of the last mission entry to the text, and
 * StartCompleteAnim shows the panel only when that result is true.
 */
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultQuestCrownComplete : MonoBehaviour
	{
		[SerializeField]
		private Text m_rewardText;

		public bool isNowComplete { get; private set; }


		public void Setup(ResultMissionData[] datas)
		{
			isNowComplete = IsNowComplete(datas);
			SetRewardText(datas[datas.Length - 1]);	// 一番最後が報酬設定
		}

		public void StartCompleteAnim()
		{
			gameObject.SetActive(isNowComplete);
		}

		private bool IsNowComplete(ResultMissionData[] datas)
		{
			bool isExistNowClear = false;
			bool isSatisfiedReward = true;
			// The last entry is excluded. For example, AlreadyClear, NowClear, AlreadyClear gives
			// true; all AlreadyClear gives false because nothing is new; any NotClear gives false.
			for(int i = 0; i < datas.Length -1; i++)
            {
				if (datas[i].status == ResultMissionData.eStatus.NowClear)
				{
					isExistNowClear = true;
				}
				else if (datas[i].status == ResultMissionData.eStatus.NotClear)
				{
					isSatisfiedReward = false;
					break;
				}
			}

			if (!isExistNowClear) { return false; }

			return isSatisfiedReward;
		}

		private void SetRewardText(ResultMissionData data)
		{
			// With a null reward, the text keeps whatever it showed before.
			if (data.reward == null) { return; }

			m_rewardText.text = data.reward.name + "×" + data.reward.quantity.ToString("#,0");
		}
	}
}
