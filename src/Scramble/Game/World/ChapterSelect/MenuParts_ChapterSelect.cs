/*
 * Builds and drives one chapter node on the chapter-select map. Setup takes a chapter master
 * record plus lock, next and update-wait flags, positions the node, fills its text and mission
 * widgets, and wires its buttons. It then applies the campaign, lock and update-wait states in
 * that order, so later steps can hide widgets that earlier steps showed. The flags are kept in
 * fields so SetActiveParts can work out visibility again when the map switches views. SetRoad and
 * PlayReleaseAnim are coroutines for the unlock presentation, and PlayReleaseAnim relies on the
 * lock object that only SetLock stores.
 */
using UnityEngine;
using System.Collections;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using System;
using Scramble.Lib.Api;
using System.Collections.Generic;
using System.Linq;



namespace Scramble.Game.World.ChapterSelect
{
    /// <summary>
    /// チャプター選択メニューパーツ.
    /// </summary>
    public class MenuParts_ChapterSelect : MonoBehaviour
	{
		#region プロパティ

		/// <summary>
		/// Seconds between revealing each road point in SetRoad; with four points and 0.5, the
		/// reveal takes 2 seconds before the release sound plays.
		/// </summary>
		[SerializeField]
		private float m_intervalTime = 0.5f;

		[SerializeField]
		private GameObject m_nextObj = null;

		[SerializeField]
		private GameObject m_blueCircleObj = null;

		[SerializeField]
		private GameObject m_yellowCircleObj = null;

		[SerializeField]
		private UnityEngine.UI.Button m_campaignBtn = null;

		[SerializeField]
		private UnityEngine.UI.Button m_btn = null;

		[SerializeField]
		private UnityEngine.UI.Text m_noText = null;

		[SerializeField]
		private UnityEngine.UI.Text m_titleText = null;

		[SerializeField]
		private UnityEngine.UI.Text m_questCountText = null;

		[SerializeField]
		private GameObject m_questCountObj = null;

		[SerializeField]
		private GameObject m_missionObj = null;

		[SerializeField]
		private MenuParts_ChapterMission m_normalMission = null;

		[SerializeField]
		private MenuParts_ChapterMission m_hardMission = null;

		[SerializeField]
		private MenuParts_ChapterMission m_expertMission = null;

		[SerializeField]
		private MenuParts_ChapterAllMission m_allMission = null;

		[SerializeField]
		private ScrambleImage m_iconImage = null;

		[SerializeField]
		private GameObject m_releaseObj = null;

		[SerializeField]
		private UnityEngine.UI.Text m_releaseCountText = null;

		[SerializeField]
		private GameObject m_textObj = null;

		[Header("拡大するときに消すオブジェクト")]
		[SerializeField]
		private GameObject[] m_parts = null;

		[SerializeField]
		private GameObject[] m_roadPoints = null;

		[Header("表示の優先度")]
		[SerializeField]
		private int m_order = 0;
        public int order { get { return m_order; } }

        public int chapterId { get; private set; }

		/// <summary>
		/// Stored because SetActiveParts shows the next marker again from this flag, not from the
		/// Setup argument.
		/// </summary>
		private bool m_isNext = false;

		private bool m_isLock = false;

		private bool m_isUpdateWait = false;

        private bool m_isCampaign = false;

        /// <summary>
        /// Assigned only by SetLock, which runs for locked chapters that are not waiting for an
        /// update; otherwise it stays null.
        /// </summary>
        private MenuParts_ChapterLock m_lockParts = null;

		#endregion

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup(ChapterMasterData data, bool isLock, bool isNext, bool isUpdateWait, Action<int> chapterIdCB)
		{
			this.chapterId = data.id;

			// A chapter waiting for an update never gets the next marker: isNext true with
			// isUpdateWait true gives false.
			this.m_isNext = isNext && !isUpdateWait;

			this.m_isLock = isLock;

			this.m_isUpdateWait = isUpdateWait;

			SetPosition(data.pos_x, data.pos_y);

			// SetObj reads m_isNext and chapterId, so both must be assigned before this call.
			SetObj(data.icon_file_path);

            // SetText looks up the quest count by chapterId, which is why the id is set first.
            SetText(data.order_text_disp, data.name, data.pos_x);

			SetupMission();

			// The lambda captures data, so the callback always receives this chapter's id.
			this.m_btn.onClick.AddListener(delegate {

				chapterIdCB(data.id);
			});

			SetActiveIcon(true);

            // Order matters: the campaign button is shown here, and SetLock or SetUpdateWait then
            // hide it again. Swapping them would leave the button visible on a locked chapter.
            SetCampaignObj(data.is_campaign, data.campaign_ids, data.campaign_cards);
            // Update-wait chapters skip the lock overlay and get their own through SetUpdateWait.
            SetLock(isLock && !isUpdateWait, data);
			SetUpdateWait();
			// Runs last because it may switch off the road points that SetActiveIcon(true) just
			// showed.
			Hide(data.area_id);
		}

		/// <summary>
		/// アイコン表示の切り替え.
		/// </summary>
		public void SetActiveIcon(bool isActive)
		{
			for(int i = 0; i < m_roadPoints.Length; i++)
			{
				if (m_roadPoints[i] != null)
				{
					m_roadPoints[i].SetActive(isActive);
				}
			}
		}

		/// <summary>
		/// 道の開放演出をする.
		/// </summary>
		public IEnumerator SetRoad()
		{
            // With no road points, the sound and the update-wait popup are skipped as well.
            if (m_roadPoints.Length == 0)
            {
                yield break;
            }

			// Every point is hidden first, then revealed one at a time with m_intervalTime between
			// them.
			for(int i = 0; i < m_roadPoints.Length; i++)
			{
				m_roadPoints[i].SetActive(false);
			}

			for(int i = 0; i < m_roadPoints.Length; i++)
			{
				m_roadPoints[i].SetActive(true);
				yield return new WaitForSeconds(m_intervalTime);
			}

			SoundResource res = SoundNameList.GetResource(SoundNameList.SE.QUEST_CHAPTER_RELEASE);
			SoundSystem.instance.Play(res, null, 0f);

			// Only after the road is drawn does an update-wait chapter open its popup.
			if (m_isUpdateWait)
			{
				WorldPopup.Instance.Setup_QuestUpdate(chapterId, WorldPopup.eUpdateWait.Chapter);
			}
		}

		/// <summary>
		/// 解除演出をする
		/// </summary>
		public IEnumerator PlayReleaseAnim()
		{
			// Timeline: 0.2 s, then the lock animation starts, another 0.2 s, then the key sound
			// and widgets are restored, and 0.8 s later the lock object is destroyed. The whole
			// sequence takes about 1.2 s.
			yield return new WaitForSeconds(0.2f);

			StartCoroutine(m_lockParts.PlayReleaseAnim());

			yield return new WaitForSeconds(0.2f);

			SoundResource res = SoundNameList.GetResource(SoundNameList.SE.QUEST_KEY_OPEN);
			SoundSystem.instance.Play(res, null, 0f);

			m_normalMission.gameObject.SetActive(true);
			m_hardMission.gameObject.SetActive(true);
			m_expertMission.gameObject.SetActive(true);
			m_allMission.gameObject.SetActive(true);
			m_questCountObj.SetActive(true);
			// The campaign button comes back only for campaign chapters.
			m_campaignBtn.gameObject.SetActive(m_isCampaign);

			m_releaseObj.SetActive(false);

			m_iconImage.grayscaleMode = false;
			m_iconImage.color = new Color(255, 255, 255, 255);

			yield return new WaitForSeconds(0.8f);
			DestroyImmediate(m_lockParts.gameObject);
            // Until this point, SetActiveParts still treats the chapter as locked and keeps the
            // mission widgets hidden.
            m_isLock = false;
        }

		/// <summary>
		/// 所属しているパーツの表示を切り替える.
		/// </summary>
		public void SetActiveParts(bool isActive, int id)
		{
			// m_parts are the objects hidden while the view is enlarged, so isActive false hides
			// them.
			for(int i = 0; i < m_parts.Length; i++)
			{
				m_parts[i].SetActive(isActive);
			}

			//黄色丸の描画
			m_yellowCircleObj.SetActive(!isActive && chapterId == id);

			// The next marker shows only in the non-enlarged state and only if Setup allowed it.
			m_nextObj.SetActive(isActive && m_isNext);
			m_campaignBtn.gameObject.SetActive(isActive && m_isCampaign);

            // The locked and update-wait states override the campaign line above and hide every
            // mission-related widget, whatever the value of isActive.
            if (m_isLock || m_isUpdateWait)
            {
                m_campaignBtn.gameObject.SetActive(false);
                m_questCountObj.SetActive(false);
                m_normalMission.gameObject.SetActive(false);
                m_hardMission.gameObject.SetActive(false);
                m_expertMission.gameObject.SetActive(false);
                m_allMission.gameObject.SetActive(false);
            }

			// The last selected chapter is read from storage on each call, so the blue circle
			// follows the latest selection.
			int lastSelectChapter = WorldStrageData.GetLastSelectedChapter();
			m_blueCircleObj.SetActive(isActive && chapterId == lastSelectChapter);
		}

		/// <summary>
		/// 座標をセットする.
		/// </summary>
		private void SetPosition(int posX, int posY)
		{
            // Master coordinates are used as the local position within the parent, with z at 0.
            RectTransform rt = this.GetComponent<RectTransform>();
            rt.localPosition = new Vector3(posX, posY, 0);
        }

		/// <summary>
		/// テキストの取得・設定.
		/// </summary>
        private void SetText(string order, string title, float posX)
		{
			m_noText.text = order;

			m_titleText.text = title;

			var data = ChapterMasterAllData.GetMaster(this.chapterId);
			m_questCountText.text = data.quest_count_str;
		}

		/// <summary>
		/// オブジェクトの設定.
		/// </summary>
		private void SetObj(string imageUrl)
		{
			m_nextObj.SetActive(m_isNext);

			var lastSelectChapter = WorldStrageData.GetLastSelectedChapter();
			m_blueCircleObj.SetActive(this.chapterId == lastSelectChapter);
		}

		/// <summary>
		/// ミッションのセットアップ.
		/// </summary>
		private void SetupMission()
		{
			m_normalMission.Setup(this.chapterId, QuestDetailMasterData.eDifficulty.Normal);
			m_hardMission.Setup(this.chapterId, QuestDetailMasterData.eDifficulty.Hard);
			m_expertMission.Setup(this.chapterId, QuestDetailMasterData.eDifficulty.Extra);
			m_allMission.Setup(this.chapterId);
		}

		/// <summary>
		/// ロックのセットアップ.
		/// </summary>
		private void SetLock(bool isLock, ChapterMasterData data)
		{
			if (!isLock)
			{
				return;
			}

			// This is the total count of cleared missions, shown against required_crown as, for
			// example, "12/30".
			int cnt = GetClearMissionLength(data.id);

			m_normalMission.gameObject.SetActive(false);
			m_hardMission.gameObject.SetActive(false);
			m_expertMission.gameObject.SetActive(false);
			m_allMission.gameObject.SetActive(false);
			m_questCountObj.SetActive(false);
			m_campaignBtn.gameObject.SetActive(false);
			m_releaseObj.SetActive(true);
			m_releaseCountText.text = cnt + "/" + data.required_crown;

			m_iconImage.grayscaleMode = true;
			m_iconImage.color = new Color(128, 128, 128, 255);

			// The lock prefab is loaded by path, instantiated, and bound under the icon's
			// transform.
			GameObject asset = AssetManager.Instance.GetAsset("singleassets/chapter_icon_lock", typeof(GameObject)) as GameObject;
			GameObject lockObj = Instantiate(asset);

			UGUIUtil.BindTransform(m_iconImage.transform, lockObj.transform);

			// Kept so PlayReleaseAnim can animate this object and destroy it.
			m_lockParts = lockObj.GetComponent<MenuParts_ChapterLock>();
		}

		/// <summary>
		/// アップデート待ちのセットアップ.
		/// </summary>
		private void SetUpdateWait()
		{
			if (!m_isUpdateWait)
			{
				return;
			}

			m_normalMission.gameObject.SetActive(false);
			m_hardMission.gameObject.SetActive(false);
			m_expertMission.gameObject.SetActive(false);
			m_allMission.gameObject.SetActive(false);

			m_questCountObj.SetActive(false);

			m_campaignBtn.gameObject.SetActive(false);

			m_releaseObj.SetActive(false);

			m_iconImage.grayscaleMode = true;

			m_iconImage.color = new Color(128, 128, 128, 255);

			// Same prefab as in SetLock, but the instance is not stored in m_lockParts.
			GameObject asset = AssetManager.Instance.GetAsset("singleassets/chapter_icon_lock", typeof(GameObject)) as GameObject;

			GameObject lockObj = GameObject.Instantiate(asset);

			UGUIUtil.BindTransform(m_iconImage.transform, lockObj.transform);
		}

		/// <summary>
		/// キャンペーンボタンの設定.
		/// </summary>
		private void SetCampaignObj(bool isCampaign, int[] campaignIds, CampaignData.CardCampaignData[] cards)
		{
			// Stored for SetActiveParts and PlayReleaseAnim, which show the button again only when
			// this is true.
			m_isCampaign = isCampaign;

			m_campaignBtn.gameObject.SetActive(isCampaign);

			// The listener is added whether or not this is a campaign chapter; the button is
			// simply hidden when it isn't.
			m_campaignBtn.onClick.AddListener(delegate {
				ScrambleDialogUtil.ShowDialog_CampaignHelp(campaignIds, cards);
			});
		}

		/// <summary>
		/// 新規解放チャプターの隠す処理.
		/// </summary>
		private void Hide(int areaId)
		{
			// With no newly opened chapters recorded, every icon keeps the state set in Setup.
			var newOpenChapterDatas = WorldStrageData.GetNewOpenChapter();
			if (newOpenChapterDatas == null || newOpenChapterDatas.Count == 0)
			{
				return;
			}

			var pool = ServerDataPool.Instance;
			// Gets every chapter master in the same area as this node.
			var chapterDatas = pool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaId) as ChapterMasterData[];

			//表示したことのないチャプターを隠す
			foreach(var chapterData in chapterDatas)
			{
				// Collects ids of newly opened entries for the current chapter whose popup has not
				// yet been displayed. For example, if entry 5 has dispPopup false, node 5 hides
				// its road points, while other nodes in the area are not affected.
				var ids = newOpenChapterDatas.Where(item => item.id == chapterData.id && item.dispPopup == false).Select(item => item.id).ToArray();
				if (ids == null || ids.Length == 0)
				{
					continue;
				}

				foreach(var id in ids)
				{
					if (id == this.chapterId)
					{
						this.SetActiveIcon(false);
					}
				}
			}
		}

		/// <summary>
		/// クリアしたミッションの総数を取得する.
		/// </summary>
		private int GetClearMissionLength(int chapterId)
		{
			// The count comes from all cleared missions; the chapterId argument is not used to
			// filter it.
			int cnt = UserQuestMissionData.GetAllClearMissionLength();

			return cnt;
		}
	}
}
