/*
 * Builds the quest list page for one event cluster. Setup reads the cluster record and its quests
 * from ServerDataPool, shows a first-time tutorial tip for the event type, picks the fragment or
 * default layout, fills that layout's scroll view with quest nodes, sets the banner and
 * remaining-time text, then plays a staggered reveal. The sortie and ticket callbacks of each node
 * re-read the cluster by id. If its event has finished, a dialog runs the finished callback;
 * otherwise the call goes to the select callback or to the gauge's ticket coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.World.Common;

namespace Scramble.Game.World.EventQuest
{
	/// <summary>
	/// イベントクエスト一覧用ページ
	/// </summary>
	public class Menu_EventQuestPage : MonoBehaviour
	{
		/// <summary>
		/// バナー画像
		/// </summary>
		[SerializeField]
		private Image m_bannerImage;

		/// <summary>
		/// 詳細ボタン
		/// </summary>
		[SerializeField]
		private MenuParts_ButtonSwitch m_detailBtn;
		
		/// <summary>
		/// 終了表示テキスト
		/// </summary>
		[SerializeField]
		private string m_timeStr = "終了まであと{0}";

		/// <summary>
		/// クエストノードPrefab
		/// </summary>
		[SerializeField]
		private GameObject m_listPrefab;
				
		/// <summary>
		/// バナー画像終了時間表示Text
		/// </summary>
		[SerializeField]
		private Text[] m_timeText;

		/// <summary>
		/// Layout root and scroll view used only when the cluster's event type is Fragment.
		/// </summary>
		[SerializeField]
		private GameObject m_fragmentEventObj;
		[SerializeField]
		private Scramble.Lib.UGUI.UGUIScrollRect m_fragmentEventScroll;

		/// <summary>
		/// Event gauge; it is given the cluster id for every type but is set up only for Fragment
		/// events.
		/// </summary>
		[SerializeField]
		private MenuParts_EventQuestGauge m_gauge;

		/// <summary>
		/// Layout root and scroll view used for every non-Fragment event type.
		/// </summary>
		[SerializeField]
		private GameObject m_defaultEventObj;
		[SerializeField]
		private Scramble.Lib.UGUI.UGUIScrollRect m_defaultEventcroll;

		/// <summary>
		/// クラスターID
		/// </summary>
		private int m_clusterId;

		/// <summary>
		/// 終了コールバック
		/// </summary>
		private System.Action	m_finishedCB;

		/// <summary>
		/// 選択時コールバック
		/// </summary>
		private System.Action<int>	m_selectIdCB;

		/// <summary>
		/// Nodes from the last SetList call, kept so that a later call can destroy them and
		/// OpenAnim can animate them.
		/// </summary>
		private  List<MenuParts_QuestNode>	m_parts;

		/// <summary>
		/// スクロール
		/// </summary>
		private Scramble.Lib.UGUI.UGUIScrollRect m_scroll;

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup(int clusterId,int eventPoint, System.Action<int> selectIdCB, System.Action finishedCB)
		{
            // The callbacks keep only the id and re-fetch the cluster on each click, so
            // is_finished is read as it is at click time.
            m_clusterId = clusterId;
            m_selectIdCB = selectIdCB;
            m_finishedCB = finishedCB;

			var pools = ServerDataPool.Instance;
			var clusterData = pools.GetList(ServerDataPool.eDataType.EventQuestClusterData).Search(clusterId.ToString()) as EventQuestClusterData;
			var questDatas = pools.GetList(ServerDataPool.eDataType.EventQuestMasterData).SearchAll("event_quest_cluster_id",clusterId) as EventQuestMasterData[];

			var eventType = clusterData.event_type_enum;
			// Event types other than these three start no tutorial.
			switch(eventType)
			{
			case EventQuestClusterData.EventType.Fragment:
				TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.KAKERA_QUEST,null,null);
				break;
			case EventQuestClusterData.EventType.Collaboration:
				TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.COLLAB_QUEST,null,null);
				break;
			case EventQuestClusterData.EventType.Advent:
				TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.KOURIN_QUEST, null, null);
				break;
			}

			var isFragment = eventType == EventQuestClusterData.EventType.Fragment;
			m_fragmentEventObj.SetActive(isFragment);
			m_defaultEventObj.SetActive(!isFragment);
			// This has to run before SetList, because SetList adds every new node to m_scroll.
			m_scroll = isFragment ? m_fragmentEventScroll : m_defaultEventcroll;

			this.SetList(questDatas);
            this.SetHeaderImage(clusterData.header_image_url);
            this.SetTime(clusterData);

			// The detail button is hidden, but its listener is still registered.
			m_detailBtn.gameObject.SetActive( false );
	        m_detailBtn.SetOnListener(() =>
	        {
	            StartCoroutine(OpenWebView(clusterData.webview_url));
	        });


	        m_gauge.clusterId = clusterId;
	        if(isFragment)
	        {
	        	m_gauge.Setup(clusterData,eventPoint);
	        }

            StartCoroutine(OpenAnim());
		}

		/// <summary>
		/// 設定
		/// </summary>
		private void SetList(EventQuestMasterData[] datas)
		{
			// Calling Setup again destroys the earlier nodes first; DestroyImmediate removes them
			// before the new nodes are added.
			if (m_parts != null)
			{
				for (int i = 0; i < m_parts.Count; i++)
				{
					DestroyImmediate(m_parts[i].gameObject);
				}
			}

			// 生成
			m_parts = new List<MenuParts_QuestNode>();
			for (int i = 0; i < datas.Length; i++)
			{
				GameObject obj = Instantiate(m_listPrefab);
				var node = obj.GetComponent<MenuParts_QuestNode>();
				node.Setup(MenuParts_QuestNode.QuestType.EventQuest,datas[i].id,OnClickSortieButton,OnUseTicket, m_finishedCB);

				m_parts.Add(node);
				m_scroll.Add(obj);
			}

			// An empty quest list has nothing to hide.
			if (m_parts.Count == 0)
			{
				return;
			}

			// 初期表示は全部見えないように
			for (int i = 0; i < m_parts.Count; i++)
			{
				// Nodes start invisible until OpenAnim reveals them.
				m_parts[i].alpha = 0.0f;
			}
		}

		private void OnClickSortieButton(int selectId)
		{
			EventQuestClusterData data = EventQuestClusterData.GetWithId(m_clusterId);
			// A finished event blocks the sortie and shows a dialog whose button runs the finished
			// callback and then closes the dialog.
			if (data.is_finished)
			{
				(Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。", (obj) =>
				{
					m_finishedCB();
					obj.CloseSelf();
				}, TextAnchor.MiddleCenter, string.Empty) as Menu_CommonDialog).SetTitle("イベント期間終了");
			}
			else
			{
				// The select callback is optional; when it is null, a click on an active event
				// does nothing.
				if (m_selectIdCB != null)
					m_selectIdCB(selectId);
			}
		}

		private void OnUseTicket()
		{
			EventQuestClusterData data = EventQuestClusterData.GetWithId(m_clusterId);
			if (data.is_finished)
			{
				(Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。", (obj) =>
				{
					m_finishedCB();
					obj.CloseSelf();
				}, TextAnchor.MiddleCenter, string.Empty) as Menu_CommonDialog).SetTitle("イベント期間終了");
			}
			else
			{
				// For an active event, ticket use is handed to the gauge's coroutine, run on this
				// page.
				StartCoroutine(m_gauge.UseTicketCallback());
			}
		}

		private void SetHeaderImage(string imageUrl)
		{
			AssetManager manager = AssetManager.Instance;
			// Banner sprites load from the "singleassets/" path plus the cluster's
			// header_image_url.
			m_bannerImage.sprite = manager.GetAsset("singleassets/" + imageUrl, typeof(Sprite)) as Sprite;
		}

		private void SetTime(EventQuestClusterData data)
		{
			string timeStr = RealTimeManager.LeftTimeString((ulong)data.closed_at, false);

			// Both banner texts get the same formatted string, so m_timeText needs at least two
			// entries.
			m_timeText[0].text = string.Format(m_timeStr, timeStr);
			m_timeText[1].text = string.Format(m_timeStr, timeStr);
		}

		private IEnumerator OpenAnim()
		{
			if (m_parts == null)
			{
				yield break;
			}

			// The mask stays on for the whole reveal and is turned off at the end.
			WorldMask.Instance.SetActive(true);
			yield return null;
			
			// 全部のパーツを一旦見せる
			for (int i = 0; i < m_parts.Count; i++)
			{
				Animator animator = m_parts[i].animator;
				animator.SetTrigger("NewOpen");
				// Firing NewOpen at speed 0 holds each node on its opening pose, so setting alpha
				// to 1 shows it without the animation playing.
				animator.speed = 0.0f;
				
				m_parts[i].alpha = 1.0f;
			}
			yield return null;
						
			// Resumes one node every 0.2 s. With 5 nodes the last one starts 0.8 s after the
			// first, and the mask lifts at 1.0 s.
			for (int i = 0; i < m_parts.Count; i++)
			{
				Animator animator = m_parts[i].animator;
				animator.speed = 1.0f;

				yield return new WaitForSeconds(0.2f);
			}

			WorldMask.Instance.SetActive(false);
		}

		private IEnumerator OpenWebView(string url)
		{
			var webView = WebViewWindow.Instance;
			webView.Setup();
			// Waits for the window-opening coroutine to finish.
			yield return webView.VisibleWindow(WebViewWindow.eUrlId.QuestDetail,url,null);


		    // Then waits until the user closes the web view.
		    yield return new WaitUntil(() =>
		    {
		    	return !webView.m_isOpenWindow;
		    });
		}
	}
}
