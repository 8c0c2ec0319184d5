/*
 * Drives the story browsing panel. Entry starts a coroutine that, on first use, fetches event
 * quests and builds a StoryViewModel and a pool of buttons, then fires an animator trigger. Each
 * public view method rebuilds the scroll list for one hierarchy level under the model's current
 * item. A button click makes its item current and fires Next, while OnClickBack moves to the
 * parent and fires Back. Scroll offsets are saved per level on each Next, and they are passed to
 * the scenario scene so a return shortcut can restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scramble.Lib.Util;
using UnityEngine.UI;
using Scramble.Lib.UGUI;
using Scramble.Game.LocalSetting;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Home.StoryView {
	/// <summary>
	/// ストーリーのビュー周りをコントールします。
	/// 
	/// ストーリータイトルやコントローラにくっつける
	/// </summary>
	public class StoryViewController : MonoBehaviour {

		[SerializeField]
		private GameObject			m_prefabButton		= null;
		[SerializeField]
		private CanvasGroup			m_canvasGroup		= null;
		[SerializeField]
		private Animator			m_animator			= null;
		[SerializeField]
		private UGUIScrollRect		m_scroll			= null;
		[SerializeField]
		private Image				m_titleImage		= null;
		[SerializeField]
		private Image				m_buttonImage		= null;
		[SerializeField]
		private GameObject			m_noneDataEnableObject	= null;

		[SerializeField]
		private int					m_defaultPoolCount	= 8;
		[SerializeField]
		private Transform			m_poolParent		= null;

		[Header("▼デザイン設定項目")]

		[Header("閉じるスプライト")]
		[SerializeField]
		private Sprite		m_close		= null;
		[Header("戻るスプライト")]
		[SerializeField]
		private Sprite		m_back		= null;
		[Header("エリアタイトルスプライト")]
		[SerializeField]
		private Sprite		m_areaTitle		= null;
		[Header("チャプタータイトルスプライト")]
		[SerializeField]
		private Sprite		m_chapterTitle	= null;
		[Header("クエストタイトルスプライト")]
		[SerializeField]
		private Sprite		m_questTitle	= null;

		[Header("▼プランナー設定項目")]
		[Header("シナリオ再生前の確認文章")]
		[Multiline(3)]
		[SerializeField]
		private string		m_confirmText		= null;
		[Header("閲覧できるシナリオがないときの確認文章")]
		[Multiline(3)]
		[SerializeField]
		private string		m_noneScenarioFileText	= null;

		private StoryViewModel									m_model;
		private ObjectPool<StoryViewButton>						m_buttons;
		private bool											m_isSetuped			= false;
		/// <summary>
		/// Scroll offset remembered for each hierarchy level. Next writes it, and Setup replaces
		/// the whole dictionary with the one passed to Entry.
		/// </summary>
		private Dictionary<StoryViewModel.StoryHierarchy, Vector2>	m_backPositions		= new Dictionary<StoryViewModel.StoryHierarchy, Vector2>();

		private GameObject		m_cachedGameObject;
		private Transform		m_cachedTransform;

		public GameObject cachedGameObject{

			get{
				if (m_cachedGameObject == null) {
					m_cachedGameObject = gameObject;
				}

				return m_cachedGameObject;
			}
		}
		public Transform cachedTransform{

			get{
				if (m_cachedTransform == null) {
					m_cachedTransform = transform;
				}

				return m_cachedTransform;
			}
		}

		// シーン遷移
		public UnityEngine.Events.UnityEvent onChangeScene { get; private set; }

		void Awake(){
			m_cachedGameObject	= gameObject;
			m_cachedTransform	= transform;

			onChangeScene = new UnityEngine.Events.UnityEvent ();

			// Requires m_noneDataEnableObject to have a Text child. It is filled with the planner
			// text shown when a level has no items.
			var noneDataEnableObjectText = m_noneDataEnableObject.GetComponentInChildren<Text>();
			noneDataEnableObjectText.text = m_noneScenarioFileText;
		}

		void OnDestroy(){
			// Setup may never have run, and in that case there is no pool to release.
			if (m_buttons == null) {
				return;
			}

			m_buttons.Release ();
			m_buttons = null;
		}

		public void OnClickBack(){
			// The model's current item becomes its parent before the Back trigger fires.
			m_model.BackCurrent ();
			Back ();
		}

		/// <summary>
		/// Bound to each list button through Setup. The clicked item becomes current before Next,
		/// so Next stores the scroll offset under the clicked item's level.
		/// </summary>
		private void OnClickNext(StoryViewModel.Data data){
			m_model.SetCurrent (data);
			Next ();
		}

		/// <summary>
		/// Lists the Area-level items under the current item. It shows the empty-state object when
		/// none match and switches to the area title and close sprites.
		/// </summary>
		public void AreaView(){
			ClearList ();
			var count = CreateList (StoryViewModel.StoryHierarchy.Area);
			m_noneDataEnableObject.SetActive (count == 0);

			// Sprite切り替え
			SetSprite (m_titleImage, m_areaTitle);
			SetSprite (m_buttonImage, m_close);
		}
		public void ChapterView(){
			ClearList ();
			var count = CreateList (StoryViewModel.StoryHierarchy.Chapter);
			m_noneDataEnableObject.SetActive (count == 0);


			// Sprite切り替え
			SetSprite (m_titleImage, m_chapterTitle);
			SetSprite (m_buttonImage, m_back);
		}
		public void QuestView(){
			ClearList ();
			var count = CreateList (StoryViewModel.StoryHierarchy.Quest);
			m_noneDataEnableObject.SetActive (count == 0);
			// Runs after the buttons are built. Their new badges stay visible now and only clear
			// once UpdateData recomputes isNew.
			m_model.UpdateChecked ();

			// Sprite切り替え
			SetSprite (m_titleImage, m_questTitle);
			SetSprite (m_buttonImage, m_back);
		}
		public void ConfirmView(){
			// A yes answer (v > 0) packs the return target and changes to the Scenario scene. The
			// target holds the quest's parent id as shortcut, the saved scroll offsets and the
			// scenario file name. Any other answer steps back to the parent, as the back button
			// does.
			var dialog = Menu_CommonDialog.CreateInstance.Setup_YesNo (m_model.current.title, (int v, AbstractDialog dlg) => {
				if(v > 0){
					onChangeScene.Invoke();

					var data = new Dictionary<string, object> ();
					data.Add ("scene", "Home");
					data.Add ("shortCutTarget", "storyView");
					data.Add ("storyViewId", m_model.current.parentId);
					data.Add ("storyViewPosition", m_backPositions);
					data.Add ("filename", m_model.current.scenarioName);
					Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Scenario", data);
					Next ();
					dlg.CloseSelf ();
				}
				else{
					OnClickBack();
					dlg.CloseSelf();
				}
			}) as Menu_CommonDialog;
			dialog.SetTitle (m_confirmText);
		}

		public void StateClose(){
			m_canvasGroup.alpha			= 0;
			m_canvasGroup.blocksRaycasts	= false;
			m_canvasGroup.interactable	= false;
			Next ();
		}
		public void SetBackPosition(){
			// Uses the level below the current item. Example: with the world (0) current, key Area
			// (1) restores the area list's offset, which was saved when an area was clicked.
			if (m_backPositions.ContainsKey (m_model.current.hierarchy + 1)) {
				m_scroll.content.anchoredPosition = m_backPositions [m_model.current.hierarchy + 1];
			}
		}

		private void SetSprite(Image image, Sprite sprite){
			image.sprite = sprite;
			image.SetNativeSize ();
		}
		private void Back(){
			m_animator.SetTrigger ("Back");
		}
		private void Next(){
			m_animator.SetTrigger ("Next");
			// Saved under the level of the item just made current, whose children form the list
			// being left.
			m_backPositions [m_model.current.hierarchy] = m_scroll.content.anchoredPosition;
		}

		private void ClearList(){
			
			// Hides every active button and moves it back under m_poolParent before the pool's
			// active set is cleared.
			foreach(var button in m_buttons.NowArray){
				button.Close ();
				button.cachedTransform.SetParent (m_poolParent, false);
			}
			m_buttons.Clear ();
		}
		private int CreateList(StoryViewModel.StoryHierarchy hierarchy){
			// Each item gets a pooled button parented to the scroll content. The item count is
			// returned so callers can toggle the empty-state object.
			var datas = m_model.GetList (hierarchy);

			for (int i = 0; i < datas.Count; i++) {
				var view = m_buttons.Create ();
				view.cachedTransform.SetParent (m_scroll.content, false);
				view.Entry (datas [i]);
				view.Setup (OnClickNext);
				m_scroll.Add (view.cachedGameObject);
			}
			return datas.Count;
		}

		private IEnumerator Setup(int shortCutId, Dictionary<StoryViewModel.StoryHierarchy, Vector2> poss){
			// The first run waits for the event quest API call, then reads server data into a new
			// model and pool. Later runs only reload the model's data.
			if (m_isSetuped == false) {
				yield return Apis.Api_GetEventQuest ();

				m_model = new StoryViewModel ();
				m_buttons = new ObjectPool<StoryViewButton> (m_defaultPoolCount, m_prefabButton, null);
				m_isSetuped = true;
			} else {
				m_model.UpdateData ();
			}

			// -1 starts at the top, with the world as current from UpdateData. Any other id is a
			// chapter-level id from a shortcut, and SetCurrent throws if none matches.
			if (shortCutId == -1) {
				Next ();
			} else {
				m_model.SetCurrent (shortCutId);
				m_animator.SetTrigger ("ShortCut");
			}

			m_canvasGroup.alpha = 1;
			m_canvasGroup.blocksRaycasts = true;
			m_canvasGroup.interactable = true;

			// Replaces the saved offsets. Entry() with no arguments passes an empty dictionary, so
			// no offset is restored.
			m_backPositions = poss;
		}

		/// <summary>
		/// 一番始めに戻って表示する
		/// </summary>
		public void Entry(){
			Entry (-1, new Dictionary<StoryViewModel.StoryHierarchy, Vector2>());
		}

		/// <summary>
		/// ショートカットで表示する
		/// </summary>
		/// <param name="shortCut">Short cut.</param>
		public void Entry(int shortCut, Dictionary<StoryViewModel.StoryHierarchy, Vector2> poss){
			StartCoroutine (Setup (shortCut, poss));
		}

		public void ForceClose(){
			m_animator.SetTrigger ("ForceClose");
		}
	}
}
