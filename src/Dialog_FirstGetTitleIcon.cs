/*
 * Announces titles and icons obtained for the first time. Setup builds one label from the kinds of
 * id that are present and formats it into the frame heading. It also puts the label into a detail
 * sentence whose wording depends on how the items were obtained. Then it adds one list row for
 * each nonzero title id and each nonzero icon id. Row names come from the title and icon master
 * data, and the total row count decides whether the small or the large list is used.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Common;
using Scramble.Game.Home;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 称号・アイコン初入手ダイアログ
/// </summary>
public class Dialog_FirstGetTitleIcon : DialogBase
{
	#region Serialize
	[SerializeField] private string m_frameStr = "{0}獲得";
	[SerializeField, Multiline(2)] private string m_detailFormat = "{0}の{1}により\n{2}を獲得しました。";
	[SerializeField] private Text m_frameText;
	[SerializeField] private Text m_detailText;
	[SerializeField] private GameObject m_listPrefab;
	[SerializeField] private GameObject m_smallObj;
	[SerializeField] private Transform m_smallAnchor;
	[SerializeField] private GameObject m_largeObj;
	[SerializeField] private Transform m_largeAnchor;
	[SerializeField] private Button m_closeBtn;
	#endregion

	#region 定数
	const string titleStr		= "称号";
	const string iconStr		= "アイコン";
	const string getCardTargetStr	= "未所持のカード";
	const string getCardActionStr	= "獲得";
	const string clearMissionStr= "達成";
	const string questTargetStr		= "クエストクリア";
	const string questActionStr		= "初回報酬";
	#endregion

	/// <summary>
	/// One reward entry; an id of 0 means that kind is absent, so an entry adds zero, one or two
	/// rows.
	/// </summary>
	[System.Serializable]
	public class TitleIconData
	{
		public int title_id;
		public int icon_id;
	}
	/// <summary>
	/// Selects the target and action words used in the detail sentence.
	/// </summary>
	public enum eGetType
	{
		MISSION_CLEAR,
		QUEST_CLEAR,
		GET_CARD,
	}

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="type"></param>
	public void Setup(TitleIconData[] datas, string missionTitle, eGetType type)
	{
		Init();

		// The same label feeds both the heading and the detail sentence, so it is computed once.
		string itemStr = GetItemText(datas);
		SetTitleText(itemStr);
		SetDetailText(itemStr, missionTitle, type);
		SetList(datas);
	}

	/// <summary>
	/// 称号・アイコン文字を取得
	/// </summary>
	/// <param name="datas"></param>
	/// <returns></returns>
	private string GetItemText(TitleIconData[] datas)
	{
		string itemStr = string.Empty;

		// Any nonzero id counts; when both kinds occur, the combined label is used.
		bool isTitleExist = datas.Where(item => item.title_id != 0).Count() > 0;
		bool isIconExist = datas.Where(item => item.icon_id != 0).Count() > 0;

		if(isTitleExist && isIconExist){
			itemStr = "称号・アイコン";
		}else{
			// With only titles the title label is used, and in every other case the icon label.
			itemStr = isTitleExist ? titleStr : iconStr;
		}

		return itemStr;
	}

	/// <summary>
	/// 獲得文言を表示
	/// </summary>
	/// <param name="itemStr"></param>
	private void SetTitleText(string itemStr)
	{
		m_frameText.text = string.Format(m_frameStr, itemStr);
	}

	/// <summary>
	/// 詳細文言を表示
	/// </summary>
	/// <param name="itemStr"></param>
	/// <param name="missionTitle"></param>
	/// <param name="type"></param>
	private void SetDetailText(string itemStr, string missionTitle, eGetType type)
	{
		string targetStr = string.Empty;
		string actionStr = string.Empty;

		switch(type){
			case eGetType.GET_CARD:
				targetStr = getCardTargetStr;
				actionStr = getCardActionStr;
				break;
			case eGetType.MISSION_CLEAR:
				// Only mission clears use the caller's text; the other types take fixed wording
				// and ignore missionTitle.
				targetStr = missionTitle;
				actionStr = clearMissionStr;
				break;
			case eGetType.QUEST_CLEAR:
				targetStr = questTargetStr;
				actionStr = questActionStr;
				break;
		}
		
		// Fills m_detailFormat's slots in order: what was done, the action, then the item label.
		m_detailText.text = string.Format(m_detailFormat, targetStr, actionStr, itemStr);
	}

	/// <summary>
	/// リストを表示する
	/// </summary>
	/// <param name="datas"></param>
	private void SetList(TitleIconData[] datas)
	{
		int titleNum = datas.Where(item => item.title_id != 0).Count();
		int iconNum = datas.Where(item => item.icon_id != 0).Count();
		// Counts rows, not entries: three entries that each carry a title and an icon give six
		// rows.
		int itemNum = titleNum + iconNum;

		// Fewer than ten rows go in the small list and ten or more in the large one, so exactly
		// one of the two is shown.
		m_smallObj.SetActive(itemNum < 10);
		m_largeObj.SetActive(10 <= itemNum);

		Transform anchor = itemNum < 10 ? m_smallAnchor : m_largeAnchor;
		// Activated so that clones are active, then deactivated after the loop so the template
		// stays hidden.
		m_listPrefab.SetActive(true);
		foreach(TitleIconData data in datas){
			if(data.title_id != 0){
				TitleMasterData master = TitleMasterData.GetMaster(data.title_id);
				GameObject itemObj = GameObject.Instantiate(m_listPrefab);
				MenuParts_GiftTrophy_RewardDetailList list = itemObj.GetComponent<MenuParts_GiftTrophy_RewardDetailList>();
				list.Setup(master.name);
				UGUIUtil.BindTransform(anchor, itemObj.transform);
			}
			if(data.icon_id != 0){
				IconMasterData master = IconMasterData.GetMaster(data.icon_id);
				GameObject itemObj = GameObject.Instantiate(m_listPrefab);
				MenuParts_GiftTrophy_RewardDetailList list = itemObj.GetComponent<MenuParts_GiftTrophy_RewardDetailList>();
				list.Setup(master.name);
				UGUIUtil.BindTransform(anchor, itemObj.transform);
			}
		}
		m_listPrefab.SetActive(false);
	}

	#region ボタン
	private void Awake()
	{
		m_closeBtn.onClick.AddListener(() => { OnClose(null); });
	}
	#endregion
}
