/*
 * Handles one mission row. Setup shows the row, writes the reward and the mission description,
 * shows the already-cleared mark, and records whether the mission was cleared in this result.
 * StartClearAnim then shows the clear mark only for rows cleared in this result.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultQuestCrownList : MonoBehaviour
	{
		//--------　メニューパーツ　--------

		[SerializeField]
		private Text m_missionText;
		[SerializeField]
		private Text m_rewardText;

		[SerializeField]
		private GameObject m_clearObj;
		[SerializeField]
		private GameObject m_alreadyClearObj;

		[SerializeField]
		private GameObject m_gaugeObj;
		[SerializeField]
		private Image m_gaugeImage;
		[SerializeField]
		private Text m_gaugeText;

		public bool isCrownListActive { get { return gameObject.GetActive(); } }
		public bool isNowClear { get; private set; }



		//--------　初期化　--------

		public void Setup(ResultMissionData data)
		{
			gameObject.SetActive(true);

			string rewardName = data.reward.name;
			// "#,0" adds group separators, for example 12345 becomes 12,345.
			string quantity = data.reward.quantity.ToString("#,0");
			m_rewardText.text = rewardName + "×" + quantity;
			m_missionText.text = data.description;

			m_alreadyClearObj.SetActive(data.status == ResultMissionData.eStatus.AlreadyClear);

			// CrownFlow reads this value to decide which rows get a clear animation.
			isNowClear = (data.status == ResultMissionData.eStatus.NowClear);
		}

		public void StartClearAnim()
		{
			m_clearObj.SetActive(isNowClear);
		}
	}
}
