/*
 * Sets up one treasure-box row in the quest detail list. It shows the title with an optional draw
 * rate, binds a detail button and an icon to the box id, and shows a campaign-help button on the
 * first row only. The arcana cost is coloured by whether a campaign price differs from the box's
 * own cost.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game;
using Scramble.Game.Common;

namespace Scramble.Game.World.Common.Detail
{
	/// <summary>
	/// クエスト詳細でのクエスト宝箱一覧の項目.
	/// </summary>
	public class MenuParts_QuestDetailTreasure : MonoBehaviour
	{
		[SerializeField]
		private Text m_titleText;

		[SerializeField]
		private Text m_arcanaText;

		[SerializeField]
		private Color m_defaultColor;

		[SerializeField]
		private Color m_campaignColor;


		[SerializeField]
		private MenuParts_ButtonSwitch m_detailBtn;


		[SerializeField]
		private MenuParts_ItemIcon m_itemIcon;


		[SerializeField]
		private Button m_campaignBtn;



		public void Setup(TreasureBoxMasterData data, int campaignCost, int[] campaignIds, int index,
			int treasureBoxRatio, CampaignData.CardCampaignData[] cardCampaignDatas)
		{
			// A non-zero ratio is appended as a percentage, so 25 adds "(25%)" after the label; 0
			// shows the name alone.
			m_titleText.text = data.name + (treasureBoxRatio != 0 ? " 抽選率(" + treasureBoxRatio.ToString() + "%)" : string.Empty);


			m_detailBtn.SetOnListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_TreasureBoxDetail(data.id);
			});


			m_itemIcon.SetupIconWithTreasureBoxId(data.id);



			// キャンペーン援助を表示するのは、open_costのみ。
			m_campaignBtn.gameObject.SetActive(
				campaignIds != null && campaignIds.Length > 0 && index == 0);
			m_campaignBtn.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_CampaignHelp(campaignIds, cardCampaignDatas);
			});

			// A non-zero campaign cost replaces the box's open cost. Open 50 with campaign 30
			// shows "30" in the campaign colour, campaign 50 shows "50" in the default colour, and
			// campaign 0 falls back to "50".
			m_arcanaText.text = (campaignCost != 0 ? campaignCost : data.open_cost).ToString();
			m_arcanaText.color = campaignCost != 0 && campaignCost != data.open_cost ?
				m_campaignColor : m_defaultColor;
		}
	}
}
