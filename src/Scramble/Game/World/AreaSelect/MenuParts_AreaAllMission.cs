/*
 * Builds one area's panel on the area selection map. MenuParts_AreaSelect places the area icon
 * from master data and sets its number and title. It also fills three MenuParts_AreaMission rows
 * (Normal, Hard, Extra) and one MenuParts_AreaAllMission total. Each mission total is derived from
 * the count of Normal-difficulty quests in the area, while cleared counts come from user mission
 * data. WorldStrageData supplies two things: the last selected area, which gets the blue circle,
 * and the newly opened areas, whose icons start hidden until the area menu replays their reveal.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.World.AreaSelect
{
	using Api = Scramble.Lib.Api;

	/// <summary>
	/// エリア全ミッション系Parts
	/// </summary>
	public class MenuParts_AreaAllMission : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_completeObj = null;
		[SerializeField]
		private GameObject m_notCompleteObj = null;
		[SerializeField]
		private Text m_percentText = null;

		/// <summary>
		/// 全ミッション情報
		/// </summary>
		public void Setup(int areaId)
		{
			int clearMissionLength = GetClearMissionLength(areaId);
			int allMissionLength = GetAllMissionLength(areaId);

			// The complete and not-complete markers are exclusive and decided by exact equality,
			// so an area with zero missions and zero cleared (0 == 0) shows as complete.
			m_completeObj.SetActive(allMissionLength == clearMissionLength);
			m_notCompleteObj.SetActive(!(allMissionLength == clearMissionLength));
			// The text is cleared/total, e.g. 7/36; no percentage is calculated.
			m_percentText.text = (clearMissionLength) + "/" + (allMissionLength);
		}

		/// <summary>
		/// 全ミッションの完了件数
		/// </summary>
		private int GetClearMissionLength(int areaId)
		{
			return Master.UserQuestMissionData.GetAllClearAreaMissionLength(areaId);
		}

		/// <summary>
		/// 全ミッションの数
		/// </summary>
		private int GetAllMissionLength(int areaId)
		{
			// This is the total across all difficulties: Normal quest count × 3 × 3, so 4 Normal
			// quests give 36. The Normal count is used for all three difficulties, at three
			// missions per quest each.
			return Master.AreaMasterAllData.GetAllQuestLengthWithDifficulty(Master.QuestDetailMasterData.eDifficulty.Normal, areaId) * 3 * 3;
		}
	}

	/// <summary>
	/// エリア系ミッションのParts
	/// </summary>
	public class MenuParts_AreaMission : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_notReleaseObj = null;
		[SerializeField]
		private GameObject m_releaseObj = null;
		[SerializeField]
		private GameObject m_completeObj = null;
		[SerializeField]
		private GameObject m_notCompleteObj = null;
		[SerializeField]
		private Text m_percentText = null;
		[SerializeField]
		private Text m_percentGrayText = null;

		/// <summary>
		/// The released or locked state is always set. The mission part is skipped when the area
		/// has no Normal quests, which leaves the complete markers and both texts as they already
		/// were.
		/// </summary>
		public void Setup(int areaId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			//解放しているかどうか
			bool isRelease = IsRelease(areaId, difficulty);
			m_notReleaseObj.SetActive(!isRelease);
			m_releaseObj.SetActive(isRelease);

			// The denominator always comes from the Normal quest count, whatever difficulty is
			// passed in, so the Normal, Hard and Extra rows share one total; e.g. 4 Normal quests
			// give 12 for each row.
			int allMission = AllMissionLength(areaId, Master.QuestDetailMasterData.eDifficulty.Normal);
			if (allMission == 0)
			{
				//Lv.1ミッションが1も無い場合、難易度は関係ないので行わない
				return;
			}

			int clearMission = ClearMissionLength(areaId, difficulty);
			m_completeObj.SetActive(allMission == clearMission);
			m_notCompleteObj.SetActive(!(allMission == clearMission));

			string perStr = clearMission + "/" + allMission;
			m_percentText.text = perStr;
			m_percentGrayText.text = perStr;
		}

		/// <summary>
		/// エリアのクエストが解放してるかどうか
		/// </summary>
		private bool IsRelease(int areaId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			// Walks from the area to its chapters, then quests, then quest details, and returns
			// true on the first detail with the requested difficulty. Null entries are skipped at
			// each level, and an area with no matching detail returns false.
			var sPool = Api.ServerDataPool.Instance;

			var chapterData = sPool.GetList(Api.ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaId) as Master.ChapterMasterData[];
			foreach (var chapter in chapterData)
			{
				if (chapter == null) continue;

				var questData = sPool.GetList(Api.ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapter.id) as Master.QuestMasterData[];
				foreach (var quest in questData)
				{
					if (quest == null) continue;

					var questDetailData = sPool.GetList(Api.ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", quest.id) as Master.QuestDetailMasterData[];
					foreach (var questDetail in questDetailData)
					{
						if (questDetail == null) continue;

						if (questDetail.difficulty_enum == difficulty)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// エリア全ミッションの全数
		/// </summary>
		private int AllMissionLength(int areaId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			// Three missions per quest, e.g. 4 quests give 12.
			return Master.AreaMasterAllData.GetAllQuestLengthWithDifficulty(difficulty, areaId) * 3;
		}

		/// <summary>
		/// エリア全ミッションのクリア数
		/// </summary>
		private int ClearMissionLength(int areaId, Master.QuestDetailMasterData.eDifficulty difficulty)
		{
			return Master.UserQuestMissionData.GetClearAreaMissionLength(areaId, difficulty);
		}
	}

	/// <summary>
	/// エリア選択画面の右側のParts
	/// </summary>
	public class MenuParts_AreaSelect : MonoBehaviour
	{
		[SerializeField]
		private GameObject			m_nextObj			= null;
		[SerializeField]
		private GameObject			m_blueCircleObj		= null;
		[SerializeField]
		private Button				m_campaignBtn		= null;
		[SerializeField]
		private Button				m_btn				= null;
		[SerializeField]
		private Text				m_noText			= null;
		[SerializeField]
		private Text				m_titleText			= null;
		[SerializeField]
		private MenuParts_AreaMission m_normalMission	= null;
		[SerializeField]
		private MenuParts_AreaMission m_hardMission		= null;
		[SerializeField]
		private MenuParts_AreaMission m_expertMission	= null;
		[SerializeField]
		private MenuParts_AreaAllMission m_allMission	= null;
		[SerializeField]
		private GameObject			m_iconObj			= null;
		[SerializeField]
		private GameObject[]		m_roadPoints		= null;

		/// <summary> エリアID </summary>
		public int areaId { get; private set; }

		private bool	m_isCampaign	= false;

		#region Public Function

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Setup(Master.AreaMasterData data, int no, bool isNext, System.Action<int> areaIdCB)
		{
			// areaId must be set first, because SetObj, SetupMission and the later Hide all read
			// it.
			areaId = data.id;

			//アイコンのポジションを設定
			SetPosition(data.pos_x, data.pos_y);

			//アイコン、表示するものの処理
			SetObj(isNext, data.icon_file_path);

			//ナンバーとタイトルを設定
			SetText(no, data.name);

			//ミッションの達成度(レベル・難易度ごと)
			SetupMission();

			// The listener hands this area's id to the caller's callback when the icon is clicked.
			m_btn.onClick.AddListener(() =>
			{
				areaIdCB(data.id);
			});

			// SetRoad switches the part on here, and Hide runs after it. A newly opened area
			// therefore ends up hidden until Menu_AreaSelect.RoadAnim calls SetRoad again.
			SetRoad();

			//キャンペーン情報
			SetCampaignObj(data.is_campaign, data.campaign_ids, data.campaign_cards);

			//新規取得したクエストがあれば非表示
			Hide(data.world_id);
		}

		/// <summary>
		/// ロードのアニメーション用
		/// </summary>
		public void SetRoad()
		{
			// Reactivates both the part and its icon. RoadAnim relies on this to reveal an area
			// that Hide switched off during Setup.
			gameObject.SetActive(true);
			m_iconObj.SetActive(true);

			//復帰させないと動かないので呼ばれたら復帰させる
		}

		/// <summary>
		/// ワールド分のでパーツを非表示にするかどうか
		/// </summary>
		public void SetActiveParts(int id)
		{
			// Recomputes the blue circle from the last selected area in storage. It restores the
			// campaign button from the flag cached by SetCampaignObj, so Setup must have run
			// first.
			int lastSelectedAreaId = Common.WorldStrageData.GetLastSelectedArea();
			m_blueCircleObj.SetActive(this.areaId == lastSelectedAreaId);

			m_campaignBtn.gameObject.SetActive(m_isCampaign);
		}

		#endregion

		#region Private Function

		/// <summary>
		/// ポジションを設定
		/// </summary>
		private void SetPosition(int posX, int posY)
		{
			// Master pos_x and pos_y are used directly as local coordinates under the icon anchor;
			// a RectTransform is required on this object.
			RectTransform rect = GetComponent<RectTransform>();
			rect.localPosition = new Vector3(posX, posY, 0.0f);
		}

		/// <summary>
		/// テキストを挿入する
		/// </summary>
		private void SetText(int no, string title)
		{
			m_noText.text = no.ToString();
			m_titleText.text = title;
		}

		/// <summary>
		/// アイコンの画像設定
		/// </summary>
		private void SetObj(bool isNext, string imageUrl)
		{
			m_nextObj.SetActive(isNext);

			// Only the icon whose id matches the last selected area in storage gets the blue
			// circle.
			int lastSelectedAreaId = Common.WorldStrageData.GetLastSelectedArea();
			m_blueCircleObj.SetActive(this.areaId == lastSelectedAreaId);
		}

		private void SetupMission()
		{
			m_normalMission.Setup(areaId,	Master.QuestDetailMasterData.eDifficulty.Normal);
			m_hardMission.Setup(areaId,		Master.QuestDetailMasterData.eDifficulty.Hard);
			// Extra is the difficulty fed to the expert row.
			m_expertMission.Setup(areaId,	Master.QuestDetailMasterData.eDifficulty.Extra);
			m_allMission.Setup(areaId);
		}

		private void SetCampaignObj(bool isCampaign, int[] campaignIds, Master.CampaignData.CardCampaignData[] cardCampaignDatas)
		{
			// Cached so that SetActiveParts can restore the button's visibility after the
			// zoom-out.
			m_isCampaign = isCampaign;

			m_campaignBtn.gameObject.SetActive(isCampaign);

			m_campaignBtn.onClick.AddListener(() =>
			{
				// The captured campaign ids and card data are passed to the help dialog on each
				// click.
				ScrambleDialogUtil.ShowDialog_CampaignHelp(campaignIds, cardCampaignDatas);
			});
		}

		private void Hide(int worldId)
		{
			int[] newOpenIds = Common.WorldStrageData.GetNewOpenArea();
			// With nothing stored, no area is new and the icon stays visible.
			if (newOpenIds == null || newOpenIds.Length == 0)
			{
				return;
			}

			//エリアを調べる
			var sPool = Scramble.Lib.Api.ServerDataPool.Instance;
			// Only stored ids that belong to areas of this world are considered. The icon is
			// deactivated when its own id is among them, so an id from another world never hides
			// it.
			var bArea = sPool.GetList(Api.ServerDataPool.eDataType.AreaMasterData).SearchAll("world_id", worldId) as Master.AreaMasterData[];
			foreach (var areaData in bArea)
			{
				var completeIds = newOpenIds.Where(item => item == areaData.id).ToArray();
				if (completeIds == null || completeIds.Length == 0)
				{
					continue;
				}
				//同じエリアがあれば非表示
				foreach (int areaId in completeIds)
				{
					if (areaId == this.areaId)
					{
						gameObject.SetActive(false);
					}
				}
			}
		}

		#endregion
	}
}
