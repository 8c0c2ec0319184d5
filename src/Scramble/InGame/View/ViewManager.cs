/*
 * Acts as the hub for the in-game battle screen. It holds inspector-assigned HUD views, canvases,
 * cameras, anchor transforms and materials, and exposes most of them as read-only properties. It
 * also builds runtime objects: lord models, units, gauges, effects and popups. Each is found by
 * asset path through AssetManager and, apart from lord models and the damage log, created through
 * the shared ObjectPoolManager. Awake must run before any prefab lookup, because it fills the
 * folder-name map and caches the unit canvas rect. Start then gives the pool its root and
 * prebuilds the pause and replay-exit windows, which OnDestroy tears down. The remaining methods
 * toggle canvases, buttons and animator flags, and assemble the pause-menu data from the server
 * data pool and option settings.
 */
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.AB;
using UnityEngine;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Stub;
using UnityEngine.UI;
using CommonLib;
using CommonLib.UI.UGUILibrary;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Norberex.BaseSystem.Sound;
using System.Linq;

namespace Scramble.InGame.View
{
	[System.Serializable]
	public class ViewManager : MonoBehaviour
	{
		/// <summary>
		/// Start passes this transform to the pool as its default root, so it must be assigned in
		/// the inspector before the scene starts.
		/// </summary>
		[SerializeField]
		private Transform m_objectPoolRoot;
		[SerializeField]
		private TimerView m_timerView;
		[SerializeField]
		private FooterView m_footerView;
		[SerializeField]
		private FooterView m_replayFooterViewHome;
		[SerializeField]
		private FooterView m_replayFooterViewVisitor;
		[SerializeField]
		private ManaGaugeView m_manaView;
		[SerializeField]
		private DeckView m_deckView;
		[SerializeField]
		private DeckView m_replayDeckViewHome;
		[SerializeField]
		private DeckView m_replayDeckViewVisitor;
		[SerializeField]
		private PlayerInfoView m_replayPlayerInfoHome;
		[SerializeField]
		private PlayerInfoView m_replayPlayerInfoVisitor;
		[SerializeField]
		private LSCardView m_lsCardView;
		[SerializeField]
		private LSCardView m_replayLsCardViewHome;
		[SerializeField]
		private LSCardView m_replayLsCardViewVisitor;
		[SerializeField]
		private StampWindow m_stampWindow;
		[SerializeField]
		private ManaBonusIconView m_manaIcon;
		[SerializeField]
		private GameObject m_emoButton;
		[SerializeField]
		private MenuParts_ButtonSwitch m_emoMuteButton;
		[SerializeField]
		private Image m_emoMuteButtonMask;
		[SerializeField]
		private FallenCastleView m_fallenCastleView;
		[SerializeField]
		private StampBaloon m_myStamp;
		[SerializeField]
		private StampBaloon m_rivalStamp;
		[SerializeField]
		private PlayerInfoView m_myPlayerInfoView;
		[SerializeField]
		private PlayerInfoView m_rivalPlayerInfoView;
		[SerializeField]
		private PlayerScoreView m_playerScoreView;
		[SerializeField]
		private GameObject m_unitRoot;
		[SerializeField]
		private GameObject m_unitNameRoot;
		[SerializeField]
		private GameObject m_unitUICanvas=null;
        /// <summary>
        /// Not serialized. Awake fills it from m_unitUICanvas, so it and uiCanvasRectTransform are
        /// null until Awake has run.
        /// </summary>
        private RectTransform m_uiCanvasRectTrnsform;
		[SerializeField]
		private GameObject m_footerUiCanvas;
		[SerializeField]
		private GameObject m_hudCanvas;
		[SerializeField]
		private GameObject m_systemUICanvas;
		[SerializeField]
		private Camera m_HUDCamaera;
		[SerializeField]
		private Camera m_footerCamaera;
		[SerializeField]
		private Camera m_criCamera;
		[SerializeField]
		private Camera m_mainCamera;
		[SerializeField]
		private ServantDetailView m_detailView;
		[SerializeField]
		private MovieAttacher m_myLordSpellMovie;
		[SerializeField]
		private MovieAttacher m_rivalLordSpellMovie;
		[SerializeField]
		private Transform m_stageHook;
		/// <summary>
		/// Set by SetupStage when the stage prefab is found, or by callers through the stageObject
		/// setter; it stays null if neither happens.
		/// </summary>
		private GameObject m_stageObject;
		[SerializeField]
		private Material m_attackRangeFriendMaterialCircle;
		[SerializeField]
		private Material m_attackRangeFriendMaterialRect;
		[SerializeField]
		private Material m_attackRangeEnemyMaterialCircle;
		[SerializeField]
		private Material m_attackRangeEnemyMaterialRect;
		[SerializeField]
		private Material m_cannnotPutRangeMaterialCircle;
		[SerializeField]
		private GameObject m_unitDebugViewPrefab;
		[SerializeField]
		private MovieAttacher m_lord1Movie;
		[SerializeField]
		private MovieAttacher m_lord2Movie;
		/// <summary>
		/// Sprite tables indexed directly by GetUnitHpNumFont and GetBaseUnitHpNumFont. Callers
		/// must pass an index inside the array length, or the lookup throws.
		/// </summary>
		[SerializeField]
		private Sprite[] m_unitHpNumFont = null;
        [SerializeField]
        private Sprite[] m_baseUnitHpNumFont = null;
		[SerializeField]
		private CutinDisplayView m_cutinDisplay;
		[SerializeField]
		private WaveIndexView m_waveIndexView;
		/// <summary>
		/// Every pooled creation and cache registration in this class goes through this one
		/// manager. Some effects and popups also receive it so they can hand themselves back to it.
		/// </summary>
		private ObjectPoolManager m_objectPoolManager = new ObjectPoolManager();
		[SerializeField]
		private Transform m_homeCampNode;
		[SerializeField]
		private Transform m_visitorCampNode;
		[SerializeField]
		private Transform m_tagPositive1PCampNode;
		[SerializeField]
		private Transform m_tagPositive2PCampNode;
		[SerializeField]
		private Transform m_tagNegative1PCampNode;
		[SerializeField]
		private Transform m_tagNegative2PCampNode;
		[SerializeField]
		private Transform m_root1PCharaPos;
		[SerializeField]
		private Transform m_root2PCharaPos;
		[SerializeField]
		private Transform m_rootTagPositive1PCharaPos;
		[SerializeField]
		private Transform m_rootTagPositive2PCharaPos;
		[SerializeField]
		private Transform m_rootTagNegative1PCharaPos;
		[SerializeField]
		private Transform m_rootTagNegative2PCharaPos;
		[SerializeField]
		private GameObject m_deviceDebugMenu;
		[SerializeField]
		private StageRootView m_stageRoot;
		[SerializeField]
		private UnitStandByGaugeView m_unitStandByGaugeView;
		[SerializeField]
		private GameObject m_pauseButton;
		/// <summary>
		/// Plain objects built with the component, not inspector references. Start creates their
		/// windows and OnDestroy destroys them, so their lifetime follows this component.
		/// </summary>
		private PauseView m_pauseView = new PauseView();
		private ReplayExitView m_replayExitView = new ReplayExitView();
		[SerializeField]
		private CountDownView m_countDown;
		[SerializeField]
		private GameObject m_alertFrame;
		[SerializeField]
		private GameObject m_connectErrorSelf;
		[SerializeField]
		private GameObject m_connectErrorRival;
		[SerializeField]
		private PopupAnim m_connectErrorPopupPrefab;
		[SerializeField]
		private Animator m_nameTimeAnimator;
		[SerializeField]
		private UseManaValuePopupView m_useManaValuePopupView;
		[SerializeField]
		private UseCardPopupView m_useCardPrefab;
		[SerializeField]
		private UseManaValuePopupView m_generateManaValuePopupView;
		[SerializeField]
		private Text m_manaBoostText;
		[SerializeField]
		private GameObject m_replayMenuButtonPause;
		[SerializeField]
		private GameObject m_replayMenuButtonPlay;
		[SerializeField]
		private GameObject m_replayMenuButton1x;
		[SerializeField]
		private GameObject m_replayMenuButton2x;
		[SerializeField]
		private GameObject m_replayMenuButton4x;
		[SerializeField]
		private GameObject m_replayMenuButton05x;
		[SerializeField]
		private ResultCountView m_resultCountView;

		[SerializeField]
		private Text m_extraTimeText;

		/// <summary>
		/// Hands out the shared pool so other classes can instantiate and release objects through
		/// the same manager used here.
		/// </summary>
		public ObjectPoolManager objectPool
		{
			get
			{
				return m_objectPoolManager;
			}
		}

		public TimerView timerView
		{
			get
			{
				return m_timerView;
			}
		}

		public FooterView footerView
		{
			get
			{
				return m_footerView;
			}
		}

		public FooterView replayFooterViewHome
		{
			get
			{
				return m_replayFooterViewHome;
			}
		}

		public FooterView replayFooterViewVisitor
		{
			get
			{
				return m_replayFooterViewVisitor;
			}
		}

		public ManaGaugeView manaView
		{
			get
			{
				return m_manaView;
			}
		}

		public DeckView deckView
		{
			get
			{
				return m_deckView;
			}
		}

		public DeckView replayDeckViewHome
		{
			get
			{
				return m_replayDeckViewHome;
			}
		}

		public DeckView replayDeckViewVisitor
		{
			get
			{
				return m_replayDeckViewVisitor;
			}
		}

		public PlayerInfoView replayHomePlayerInfoView
		{
			get
			{
				return m_replayPlayerInfoHome;
			}
		}

		public PlayerInfoView replayVisitorPlayerInfoView
		{
			get
			{
				return m_replayPlayerInfoVisitor;
			}
		}

		public LSCardView lsCardView
		{
			get
			{
				return m_lsCardView;
			}
		}

		public LSCardView replayLsCardViewHome
		{
			get
			{
				return m_replayLsCardViewHome;
			}
		}

		public LSCardView replayLsCardViewVisitor
		{
			get
			{
				return m_replayLsCardViewVisitor;
			}
		}

		public StampWindow stampWindow
		{
			get
			{
				return m_stampWindow;
			}
		}

		public ManaBonusIconView manaIcon
		{
			get
			{
				return m_manaIcon;
			}
		}
		public GameObject emoButton
		{
			get
			{
				return m_emoButton;
			}
		}
		public MenuParts_ButtonSwitch emoMuteButton
		{
			get
			{
				return m_emoMuteButton;
			}
		}
		public Image emoMuteButtonMask
		{
			get
			{
				return m_emoMuteButtonMask;
			}
		}

		public FallenCastleView fallenCastleView
		{
			get
			{
				return m_fallenCastleView;
			}
		}

		public StampBaloon myStamp
		{
			get
			{
				return m_myStamp;
			}
		}

		public StampBaloon rivalStamp
		{
			get
			{
				return m_rivalStamp;
			}
		}	

		public PlayerInfoView myPlayerInfoView
		{
			get
			{
				return m_myPlayerInfoView;
			}
		}

		public PlayerInfoView rivalPlayerInfoView
		{
			get
			{
				return m_rivalPlayerInfoView;
			}
		}

		public PlayerScoreView scoreView
		{
			get
			{
				return m_playerScoreView;
			}
		}
		public GameObject unitRoot
		{
			get
			{
				return m_unitRoot;
			}
		}

		public GameObject unitUICanvas
		{
			get
			{
				return m_unitUICanvas;
			}
		}
        /// <summary>
        /// Holds the RectTransform cached in Awake. Reading it before Awake returns null.
        /// </summary>
        public RectTransform uiCanvasRectTransform
        {
            get
            {
                return m_uiCanvasRectTrnsform;
            }
        }
		public GameObject footerUiCanvas
		{
			get
			{
				return m_footerUiCanvas;
			}
		}


		public GameObject systemUICanvas
		{
			get
			{
				return m_systemUICanvas;
			}
		}

		public Camera cameraUnitUI
		{
			get
			{
				return m_HUDCamaera;
			}
		}

		public Camera cameraFooter
		{
			get
			{
				return m_footerCamaera;
			}
		}

		public Camera cameraCRI
		{
			get
			{
				return m_criCamera;
			}
		}

		public Camera cameraField
		{
			get
			{
				return m_mainCamera;
			}
		}

		public ServantDetailView detailView
		{
			get
			{
				return m_detailView;
			}
		}

		/// <summary>
		/// Settable so outside code can replace or clear the stage reference that SetupStage
		/// otherwise fills.
		/// </summary>
		public GameObject stageObject
		{
			get
			{
				return m_stageObject;
			}
			set
			{
				m_stageObject = value;
			}
		}

		public Material attackRangeFriendMaterialCircle
		{
			get
			{
				return m_attackRangeFriendMaterialCircle;
			}
		}

		public Material attackRangeFrinedMaterialRect
		{
			get
			{
				return m_attackRangeFriendMaterialRect;
			}
		}

		public Material attackRangeEnemyMaterialCircle
		{
			get
			{
				return m_attackRangeEnemyMaterialCircle;
			}
		}

		public Material attackRangeEnemyMaterialRect
		{
			get
			{
				return m_attackRangeEnemyMaterialRect;
			}
		}

		public Material cannnotPutRangeMaterialCircle
		{
			get
			{
				return m_cannnotPutRangeMaterialCircle;
			}
		}

		public MovieAttacher lord1Movie
		{
			get
			{
				return m_lord1Movie;
			}
		}

		public MovieAttacher lord2Movie
		{
			get
			{
				return m_lord2Movie;
			}
		}

		public CutinDisplayView cutinDisplay
		{
			get
			{
				return m_cutinDisplay;
			}
		}

		public WaveIndexView waveIndex
		{
			get
			{
				return m_waveIndexView;
			}
		}
		public Transform homeCampNode
		{
			get
			{
				return m_homeCampNode;
			}
		}
		public Transform visitorCampNode
		{
			get
			{
				return m_visitorCampNode;
			}
		}

		public Transform tagPositive1PCampNode
		{
			get
			{
				return m_tagPositive1PCampNode;
			}
		}

		public Transform tagPositive2PCampNode
		{
			get
			{
				return m_tagPositive2PCampNode;
			}
		}

		public Transform tagNegative1PCampNode
		{
			get
			{
				return m_tagNegative1PCampNode;
			}
		}

		public Transform tagNegative2PCampNode
		{
			get
			{
				return m_tagNegative2PCampNode;
			}
		}

		public Transform root1PCharaPos
		{
			get
			{
				return m_root1PCharaPos;
			}
		}

		public Transform root2PCharaPos
		{
			get
			{
				return m_root2PCharaPos;
			}
		}

		public Transform rootTagPositive1PCharaPos
		{
			get
			{
				return m_rootTagPositive1PCharaPos;
			}
		}

		public Transform rootTagPositive2PCharaPos
		{
			get
			{
				return m_rootTagPositive2PCharaPos;
			}
		}

		public Transform rootTagNegative1PCharaPos
		{
			get
			{
				return m_rootTagNegative1PCharaPos;
			}
		}

		public Transform rootTagNegative2PCharaPos
		{
			get
			{
				return m_rootTagNegative2PCharaPos;
			}
		}

		public GameObject deviceDebugMenu
		{
			get
			{
				return m_deviceDebugMenu;
			}
		}

		public StageRootView stageRoot
		{
			get
			{
				return m_stageRoot;
			}
		}

		public UnitStandByGaugeView unitStandByGaugeView
		{
			get
			{
				return m_unitStandByGaugeView;
			}
		}

		public GameObject pauseButton
		{
			get
			{
				return m_pauseButton;
			}
		}

		public CountDownView countDownView
		{
			get
			{
				return m_countDown;
			}
		}

		public UseManaValuePopupView useManaValuePopupVIew
		{
			get
			{
				return m_useManaValuePopupView;
			}
		}

		public UseManaValuePopupView generateManaValuePopupVIew
		{
			get
			{
				return m_generateManaValuePopupView;
			}
		}

		/// <summary>
		/// Shows the boost label and writes the multiplier with an "x" prefix; for example, ratio 2
		/// displays "x2". Nothing here hides the label again.
		/// </summary>
		public void StartManaBoostPopup(int ratio)
		{
			m_manaBoostText.gameObject.SetActive (true);
			m_manaBoostText.text = "x" + ratio.ToString ();
 		}

		public ResultCountView resultCountView
		{
			get
			{
				return m_resultCountView;
			}
		}

		/// <summary>
		/// Splits the seconds into minutes and a two-digit seconds field. For example, 75 gives
		/// minute 1, sec 15 and the text "1:15", while 5 gives "0:05". Minutes are not padded, so
		/// 600 shows "10:00".
		/// </summary>
		public void StartExtraTimePopup(int addSec)
		{
			int minute = addSec / 60;
			int sec = addSec % 60;
			// Tens and ones are printed separately so that seconds below ten keep a leading zero.
			int secTensPlace = sec / 10;
			int secOnesPlace = sec % 10;
			m_extraTimeText.gameObject.SetActive(true);
			m_extraTimeText.text = minute.ToString() + ":" + secTensPlace.ToString () + secOnesPlace.ToString();
		}

		/// <summary>
		/// Runs after Awake. It gives the pool its default root, then creates both window sets in a
		/// hidden state so later Open calls only fill and show them.
		/// </summary>
		void Start()
		{
			m_objectPoolManager.SetupDefaultObjectRoot(m_objectPoolRoot);
			m_pauseView.CreateAllWindowsAndDeactive();
			m_replayExitView.CreateAllWindowsAndDeactive();
		}

		/// <summary>
		/// Mirrors Start: both window sets created there are destroyed here along with the
		/// component.
		/// </summary>
		void OnDestroy()
		{
			m_pauseView.DestroyAllWindows();
			m_replayExitView.DestroyAllWindows();
		}

		/// <summary>
		/// ホーム主将作成
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordHome(int lordId)
		{
			return CreateLordModel(lordId, root1PCharaPos);
		}

		/// <summary>
		/// ビジター主将作成
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordVisitor(int lordId)
		{
			return CreateLordModel(lordId, root2PCharaPos);
		}

		/// <summary>
		/// タッグ攻めのホーム主将作成
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordTagHome(int lordId)
		{
			return CreateLordModel(lordId, rootTagPositive1PCharaPos);
		}

		/// <summary>
		/// タッグ攻めのビジター主将作成
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordTagVisitor1(int lordId)
		{
			return CreateLordModel(lordId, rootTagPositive2PCharaPos);
		}

		/// <summary>
		/// 防衛側の自分の主将
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordTagVisitor2(int lordId)
		{
			return CreateLordModel(lordId, rootTagNegative1PCharaPos);
		}

		/// <summary>
		/// 防衛側のパートナー主将
		/// </summary>
		/// <returns></returns>
		public Animator CreateLordTagVisitor3(int lordId)
		{
			return CreateLordModel(lordId, rootTagNegative2PCharaPos);
		}

		/// <summary>
		/// Shared by the six CreateLord methods, which differ only in the anchor passed as
		/// lordRoot. It returns the model's Animator disabled, so the caller decides when the model
		/// starts animating.
		/// </summary>
		Animator CreateLordModel(int lordId, Transform lordRoot){
			var lord = LordModelLoader.Instance.GenerateLordModel(lordId);
			// Every child of the model is moved to this named layer, so all parts of the lord
			// render and collide on the same layer.
			var layer = LayerMask.NameToLayer ("str_act_01");
			Utility.SetLayerRecursively (lord, layer);
			// Passing false keeps the model's local position, rotation and scale, so it sits
			// exactly at the anchor rather than keeping its world placement.
			lord.transform.SetParent (lordRoot, false); 
			var anim = lord.GetComponent<Animator> ();
			// The Animator is disabled before the model is returned. A caller that never enables
			// it gets a static model.
			anim.enabled = false;
			return anim;
		}

		[SerializeField]
		private DebugDamageLogView m_damageLogPrefab;

		public DebugDamageLogView debugDamageLogPrefab
		{
			get
			{
				return m_damageLogPrefab;
			}
		}

		/// <summary>
		/// Runs before Start, so the folder map exists before any GetPrefab call. Skipping
		/// SetPrefabFloderName would leave m_prefabFolderName null and make every non-effect lookup
		/// throw.
		/// </summary>
		void Awake()
		{
			SetPrefabFloderName();
			UnitView.Initialize();
            // Caches the unit canvas rect once, so uiCanvasRectTransform readers do not need their
            // own GetComponent call.
            m_uiCanvasRectTrnsform = m_unitUICanvas.GetComponent<RectTransform>();
		}

		/// <summary>
		/// ステージの生成
		/// </summary>
		public void SetupStage(string prefabName)
		{
			// Stage prefabs are looked up under "singleassets/". If none is found, no stage object
			// is created and m_stageObject keeps its previous value.
			var stagePrefab = GetPrefabFromSingleAssets (prefabName);
			if(stagePrefab != null)
			{
				m_stageObject = objectPool.InstantiatePrefab( stagePrefab );
				// SetParent without a second argument keeps the world position the instance
				// already had, instead of resetting it to the hook's origin.
				m_stageObject.transform.SetParent (m_stageHook);
			}
		}

		/// <summary>
		/// ステージIDを取得する
		/// </summary>
		public int GetStageNo( string prefabName )
		{
			// Tests the suffixes in order and returns the first match. IndexOf must be greater
			// than zero, so the digits count only after the first character: "stage_002" gives 2.
			// A name with none of "001" to "004" gives 5, and a name containing both "001" and
			// "003" gives 1.
			if( prefabName.IndexOf("001") > 0 ) return 1;
			if( prefabName.IndexOf("002") > 0 ) return 2;
			if( prefabName.IndexOf("003") > 0 ) return 3;
			if( prefabName.IndexOf("004") > 0 ) return 4;
			return 5;
		}

		/// <summary>
		/// プレハブアセット格納パスの設定
		/// </summary>
		private void SetPrefabFloderName()
		{
			// Builds a fresh map each time it is called. All four AssetPrefabFolder values get an
			// entry, so the indexer in GetPrefab finds every enum value.
			m_prefabFolderName = new System.Collections.Generic.Dictionary<AssetPrefabFolder, string> ();
			m_prefabFolderName.Add( AssetPrefabFolder.UNIT, "unit" );
			m_prefabFolderName.Add( AssetPrefabFolder.INGAME_HUD, "ingame_hud" );
			m_prefabFolderName.Add( AssetPrefabFolder.INGAME_PROP, "ingame_prop" );
			m_prefabFolderName.Add( AssetPrefabFolder.EFFECT, "effects" );
		}

		/// <summary>
		/// プレハブアセット取得　
		/// </summary>
		/// <param name="prefabName">アセットファイル名</param>
		/// <param name="folder">アセットフォルダタイプ</param>
		public GameObject GetPrefab( string prefabName, AssetPrefabFolder folder)
		{
			//エフェクトだけは GameObject のシングルアセットを使う
			if (folder == AssetPrefabFolder.EFFECT)
			{
				return GetPrefabFromSingleAssets(prefabName);
			}
			
			// For non-effect folders, the path is the mapped folder name, a slash and the prefab
			// name. For example, INGAME_HUD with "E_un_gauge" gives "ingame_hud/E_un_gauge". A
			// missing asset or a non-GameObject result comes back as null.
			GameObject obj = null;
			string path = m_prefabFolderName[folder] + "/" + prefabName;
			obj = AssetManager.Instance.GetAsset (path, typeof(GameObject)) as GameObject;
			return obj;
		}

		public GameObject GetPrefabFromSingleAssets( string prefabName )
		{
			GameObject obj = null;
			// Shares the "singleassets/" prefix with SearchUnitPrefab and with the EFFECT branch
			// of GetPrefab.
			obj = AssetManager.Instance.GetAsset ("singleassets/" + prefabName, typeof(GameObject)) as GameObject;
			return obj;
		}

		/// <summary>
		/// Builds the same path as GetPrefabFromSingleAssets and is used by CreateUnitView to test
		/// whether a unit prefab exists.
		/// </summary>
		public GameObject SearchUnitPrefab( string unitPrefabName )
		{
			GameObject obj = null;
			obj = AssetManager.Instance.GetAsset ("singleassets/" + unitPrefabName, typeof(GameObject)) as GameObject;
			return obj;
		}

		/// <summary>
		/// Creates a pooled unit under m_unitRoot at the given local position with identity
		/// rotation. When no prefab matches unitName, it uses the fixed "unit_sv_10090" prefab
		/// instead.
		/// </summary>
		public UnitView CreateUnitView( string unitName, F32Vector3 pos )
		{
			GameObject prefab = SearchUnitPrefab (unitName);
			if (prefab == null)
			{
				// In this fallback branch the object is positioned first and parented afterwards
				// with SetParent's default world-position-keeping form. The other branch passes
				// the parent to InstantiatePrefab and then sets localPosition.
				prefab = SearchUnitPrefab ("unit_sv_10090");
				GameObject obj = objectPool.InstantiatePrefab (prefab);
				var trans = obj.transform;
				trans.localPosition = pos;
				trans.localRotation = Quaternion.identity;
				trans.SetParent (m_unitRoot.transform);
				return obj.GetComponent<UnitView> ();
			}
			else
			{
				// The parent is passed at creation here, so the assigned localPosition is relative
				// to m_unitRoot.
				GameObject obj = objectPool.InstantiatePrefab (prefab, m_unitRoot.transform);
				var trans = obj.transform;
				trans.localPosition = pos;
				trans.localRotation = Quaternion.identity;
				var unit = obj.GetComponent<UnitView> ();
				return unit;
			}
		}

		/// <summary>
		/// Picks one of six HUD gauge prefabs. Unit type selects castle (CAMP), fort (FORT) or any
		/// other unit, and isFriend selects the friendly or enemy variant. unitSize is not used in
		/// the selection.
		/// </summary>
		public UnitUIView CreateUnitUI(bool isFriend, UnitMasterData.UnitSize unitSize, UnitMasterData.UnitType type )
		{
			GameObject prefab = null;
			
			switch( type )
			{
				//陣地のGUI表示
				case UnitMasterData.UnitType.CAMP:
					if( isFriend )
					{
						prefab = GetPrefab ("P_castle_gauge_main",AssetPrefabFolder.INGAME_HUD); 
					}
					else
					{
						prefab = GetPrefab ("E_castle_gauge_main",AssetPrefabFolder.INGAME_HUD); 
					}
					break;
				//要害のGUI表示
				case UnitMasterData.UnitType.FORT:
					if( isFriend )
					{
						prefab = GetPrefab ("castle_gauge_sub",AssetPrefabFolder.INGAME_HUD); 
					}
					else
					{
						prefab = GetPrefab ("castle_gauge_sub_e",AssetPrefabFolder.INGAME_HUD); 
					}
					break;
				//通常ユニットのGUI表示
				default:
					if( isFriend )
					{
						prefab = GetPrefab ("P_un_gauge",AssetPrefabFolder.INGAME_HUD); 
					}
					else
					{
						prefab = GetPrefab ("E_un_gauge",AssetPrefabFolder.INGAME_HUD); 
					}
					break;
			}

			// The false flag keeps the gauge's own local layout under the unit canvas. The HUD
			// camera and canvas are then handed to the gauge so it can map positions onto that
			// canvas.
			GameObject obj = objectPool.InstantiatePrefab( prefab );
			obj.transform.SetParent( m_unitUICanvas.transform, false);
			UnitUIView unit = obj.GetComponent<UnitUIView>();
			unit.uiCamera = m_HUDCamaera;
			unit.uiCanvas = m_unitUICanvas.GetComponent<Canvas> ();
			return unit;
		}

		/// <summary>
		/// Clones the inspector gauge through the pool and parents it under the unit UI canvas,
		/// keeping its local layout.
		/// </summary>
		public UnitStandByGaugeView CreateStandByGauge()
		{
			var unit = objectPool.InstantiatePrefab( m_unitStandByGaugeView.gameObject ).GetComponent<UnitStandByGaugeView>() ;
			unit.transform.SetParent (unitUICanvas.transform, false);
			return unit;
		}

		/// <summary>
		/// The removal runs as a coroutine on this component, so it stops if this component is
		/// disabled or destroyed.
		/// </summary>
		public void DestroyStandByGauge()
		{
			StartCoroutine( DestroyStandByGaugeCoroutine() );
		}

		/// <summary>
		/// Each frame, GameObject.Find looks up one active object with the template gauge's name
		/// and returns it to the pool. The loop ends on the first frame Find returns null, so n
		/// matching objects take n frames to clear.
		/// </summary>
		IEnumerator DestroyStandByGaugeCoroutine()
		{
			while (true) {
				GameObject gauge = GameObject.Find (m_unitStandByGaugeView.name);
				if (gauge == null) {
					break;
				}
				objectPool.DestroyObject (gauge);
				yield return null;
			}
            yield break;
		}

		/// <summary>
		/// The attack-range prefab comes from the prop folder and is pooled directly under the
		/// given parent.
		/// </summary>
		public AttackRangeViewManager CreateAttackRange( Transform parent )
		{	
			var prefab = GetPrefab ("AttackRangeViewManager",AssetPrefabFolder.INGAME_PROP); 
			return objectPool.InstantiatePrefab( prefab, parent ).GetComponent<AttackRangeViewManager>();
		}

		public UnitDebugView CreateUnitDebugView()
		{
			return objectPool.InstantiatePrefab(m_unitDebugViewPrefab).GetComponent<UnitDebugView>();
		}

		/// <summary>
		/// These cache methods register a prefab with the pool together with a count: 60 debug
		/// views, 3 stand-by gauges and 6 mana popups.
		/// </summary>
		public void MakeCacheUnitDebugView()
		{
			objectPool.RegistryPrefab(m_unitDebugViewPrefab,60);
		}

		public void MakeCacheStandByGaugeView()
		{
			objectPool.RegistryPrefab(m_unitStandByGaugeView.gameObject,3);
		}

		public void MakeCacheManaValuePopupView(){
			objectPool.RegistryPrefab(m_useManaValuePopupView.gameObject,6);
		}

		public void ShowDeviceDebugMenu()
		{
			m_deviceDebugMenu.SetActive (true);
		}


		public void HideDeviceDebugMenu()
		{
			m_deviceDebugMenu.SetActive (false);
		}

		/// <summary>
		/// Converts the 3D position with Cast3dPositionToUIView before placing the mana ball under
		/// t, and resets the scale to one. The delay is forwarded to the effect's
		/// ManaReturnEffectView.
		/// </summary>
		public void CreateManaReturnEffect(Transform t, Vector3 pos, float delay)
		{
			GameObject mana = GetPrefab ("fx_ing_manaball", AssetPrefabFolder.EFFECT);
			GameObject effect = objectPool.InstantiatePrefab (mana, t);
			effect.transform.localPosition = Scramble.InGame.Model.InputChecker.Cast3dPositionToUIView (pos);
			effect.transform.localScale = Vector3.one;
			var returnView = effect.GetComponent<ManaReturnEffectView> ();
			returnView.setDelay (delay);
		}

		/// <summary>
		/// Places the reduction effect at (pos.x, 0, pos.y), so the input's y becomes depth; for
		/// example, (2, 5, 9) places it at (2, 0, 5). The resulting local position then feeds
		/// CreateManaReturnEffect on the footer canvas.
		/// </summary>
		public void CreateUnitReturnEffect(Transform t, Vector3 pos, float delay)
		{
			GameObject mana = GetPrefab ("fx_ing_mana_reduction", AssetPrefabFolder.EFFECT);
			GameObject effect = objectPool.InstantiatePrefab (mana, t);
			effect.transform.localPosition = new Vector3(pos.x,0,pos.y);
			effect.transform.localScale = Vector3.one;

			CreateManaReturnEffect (m_footerUiCanvas.transform, effect.transform.localPosition, delay);
		}

		/// <summary>
		/// These three effects are pooled without a parent and placed at the given world position.
		/// </summary>
		public void CreateResurrectionCampEffect(Vector3 pos)
		{
			GameObject prefab = GetPrefab ("fx_ing_castle_recover", AssetPrefabFolder.EFFECT);
			GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
			effectObj.transform.position = pos;
		}

		public void CreateResurrectionFortEffect(Vector3 pos)
		{
			GameObject prefab = GetPrefab ("fx_ing_fort_recover", AssetPrefabFolder.EFFECT);
			GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
			effectObj.transform.position = pos;
		}

		public void CreateSpawnEnemyCampEffect(Vector3 pos)
		{
			GameObject prefab = GetPrefab ("fx_ing_castle_recover_e", AssetPrefabFolder.EFFECT);
			GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
			effectObj.transform.position = pos;
		}

		public void CreateInRiverEffect(Vector3 pos, UnitMasterData.UnitSize size)
		{
			GameObject prefab = null;

			//ユニットの描画と被って見えにくいので手前にずらす
			if (pos.z > 0) {
				// Moves the effect 0.3 toward z = 0: a z of 1.0 becomes 0.7 and -1.0 becomes -0.7.
				// A z of exactly 0 takes the else branch and becomes 0.3.
				pos.z -= 0.3f;
			} else {
				pos.z += 0.3f;
			}

			// Only the four listed sizes map to a swim effect. Any other size leaves prefab null,
			// and no effect is created.
			switch (size)
			{
			case UnitMasterData.UnitSize.EXTRA_SMALL:
				prefab = GetPrefab ("fx_ing_sv_swim_s", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.SMALL:
				prefab = GetPrefab ("fx_ing_sv_swim_m", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.MEDIUM:
				prefab = GetPrefab ("fx_ing_sv_swim_l", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.LARGE:
				prefab = GetPrefab ("fx_ing_sv_swim_ll", AssetPrefabFolder.EFFECT);
				break;
			}

			if (prefab != null) {
				GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
				OnceEffect effect = effectObj.GetComponent<OnceEffect> ();
				effect.SetupAndStartCount (m_objectPoolManager);
				// Assigning transform.parent keeps world placement, so the world position set on
				// the next line is where the effect appears, under unitRoot.
				effect.transform.parent = unitRoot.transform;
				effect.transform.position = pos;
			}
		}
		/// <summary>
		/// Maps the 2D position to (x, 0, y) and picks a warp prefab by unit size. A size outside
		/// the four cases creates nothing.
		/// </summary>
		public void CreateWarpInEffect(Vector2 pos, UnitMasterData.UnitSize size)
		{
			GameObject prefab = null;

			switch (size)
			{
			case UnitMasterData.UnitSize.EXTRA_SMALL:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_SS", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.SMALL:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_S", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.MEDIUM:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_M", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.LARGE:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_L", AssetPrefabFolder.EFFECT);
				break;
			}

			if (prefab != null) {
				GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
				OnceEffect effect = effectObj.GetComponent<OnceEffect> ();
				effect.SetupAndStartCount (m_objectPoolManager);
				effect.transform.parent = unitRoot.transform;
				effect.transform.position = new Vector3(pos.x, 0, pos.y);
			}
		}
		/// <summary>
		/// Uses the same four prefabs and the same placement as CreateWarpInEffect.
		/// </summary>
		public void CreateWarpOutEffect(Vector2 pos, UnitMasterData.UnitSize size)
		{
			GameObject prefab = null;

			switch (size)
			{
			case UnitMasterData.UnitSize.EXTRA_SMALL:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_SS", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.SMALL:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_S", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.MEDIUM:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_M", AssetPrefabFolder.EFFECT);
				break;
			case UnitMasterData.UnitSize.LARGE:
				prefab = GetPrefab ("fx_ing_sv_skill_BandWarpin_L", AssetPrefabFolder.EFFECT);
				break;
			}

			if (prefab != null) {
				GameObject effectObj = m_objectPoolManager.InstantiatePrefab (prefab);
				OnceEffect effect = effectObj.GetComponent<OnceEffect> ();
				effect.SetupAndStartCount (m_objectPoolManager);
				effect.transform.parent = unitRoot.transform;
				effect.transform.position = new Vector3(pos.x, 0, pos.y);
			}
		}

		/// <summary>
		/// Home-side owners get the "target_sign_blue" prefab and all other sides get
		/// "target_sign_red". The sign is returned unparented for the caller to place.
		/// </summary>
		public GameObject CreateTargetSign( Model.Player.ConnectionType ownerType)
		{
			string prefabName = "target_sign_";
			if( Utility.GetBoardSide (ownerType) == Board.Side.HOME ) {
				prefabName += "blue";
			} else {
				prefabName += "red";
			}
			var prefab = GetPrefab (prefabName,AssetPrefabFolder.INGAME_HUD); 
			var sign = objectPool.InstantiatePrefab (prefab);
			return sign;
		}

		public GameObject CreateUnitNameView()
		{
			var prefab = GetPrefab ("unit_gauge_name",AssetPrefabFolder.INGAME_HUD);
			GameObject nameView = objectPool.InstantiatePrefab( prefab );
			nameView.transform.SetParent( m_unitNameRoot.transform );
			// SetParent keeps world transform by default, which can change local scale under the
			// name root, so scale is reset to one afterwards.
			nameView.transform.localScale = Vector3.one;

			return nameView;
		}

		/// <summary>
		/// Registers the same "unit_gauge_name" prefab that CreateUnitNameView uses, with a count
		/// of 20.
		/// </summary>
		public void MakeCacheUnitNameView()
		{
			var prefab = GetPrefab ("unit_gauge_name",AssetPrefabFolder.INGAME_HUD);
			objectPool.RegistryPrefab( prefab, 20 );
		}

		/// <summary>
		/// Refills the prebuilt replay-exit windows and returns the single shared instance.
		/// Repeated calls do not create new windows.
		/// </summary>
		public ReplayExitView OpenReplayExitView()
		{	
			m_replayExitView.Setup();
			return m_replayExitView;
		}
		/// <summary>
		/// Fills the shared pause view from the controller's current quest and returns that same
		/// instance each time.
		/// </summary>
		public PauseView OpenPauseView(InGameController igc)
		{
			SetupPauseView (igc, m_pauseView);

			return m_pauseView;
		}

		/// <summary>
		/// Builds three crown-mission rows from the reward master of the quest kind, then adds the
		/// option-volume settings and hands everything to pauseView.Setup.
		/// </summary>
		public void SetupPauseView(InGameController igc, PauseView pauseView)
		{
			PauseView.PauseViewDisplayData.Item[] pauseItems = null;

			var quest = igc.scene.GetQuestDetailRecord ();

			// Three quest kinds are tried in order: event quest, sub quest, then normal quest.
			// Each reads its own reward master and user mission table.
			if (quest.IsBattleModeEventQuest ()) {
				var qdm = quest.eventQuestMaster;
				// The reward master is found by the quest's reward id converted to a string.
				var qdrm = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.EventQuestRewardMasterData).Search (qdm.quest_reward_id.ToString ()) as EventQuestRewardMasterData;
				// The event and sub branches search user missions by "event_quest_id". The normal
				// branch uses "quest_detail_id".
				var userMissionDatas = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.UserEventQuestMissionData).SearchAll ("event_quest_id",qdm.id) as UserEventQuestMissionData[];
				pauseItems = new[] {
					new PauseView.PauseViewDisplayData.Item () {
						// A mission counts as cleared when any non-null user record has that
						// mission id and completed_at above zero; with no such record it shows
						// uncleared. The attainment fields are always off and zero in all three
						// branches.
						crownCondition = qdrm.mission_1.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id1 &&w.completed_at > 0).Any(),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_2.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id2 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_3.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id3 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},

				};
			} else if (quest.IsBattleModeSubQuest ()) {
				var qdm = quest.subQuestMaster;
				var qdrm = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.SubQuestRewardMasterData).Search (qdm.quest_reward_id.ToString ()) as SubQuestRewardMasterData;
				var userMissionDatas = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.UserSubQuestMissionData).SearchAll ("event_quest_id",qdm.id) as UserSubQuestMissionData[];
				pauseItems = new[] {
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_1.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id1 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_2.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id2 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_3.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id3 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},

				};
			}

			else {
				var qdm = quest.questMaster;
				var qdrm = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.QuestRewardMasterData).Search (qdm.quest_reward_id.ToString ()) as QuestRewardMasterData;
				var userMissionDatas = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.UserQuestMissionData).SearchAll ("quest_detail_id",qdm.id) as UserQuestMissionData[];
				pauseItems = new[] {
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_1.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id1 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_2.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id2 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},
					new PauseView.PauseViewDisplayData.Item () {
						crownCondition = qdrm.mission_3.description,
						cleard = userMissionDatas.Where ( w => w != null && w.mission_id == qdrm.mission_id3 &&w.completed_at > 0).Any (),
						useAttainment = false,
						currentAttainment = 0,
						maxAttainment = 0,
					},

				};
			}

			// The voice check tag comes from the first lord master record. It stays an empty
			// string when the list is null or empty.
			string voiceCheckTag = string.Empty;
			var masterDataList = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.LordMasterData);
			var lordMasterDatas = masterDataList.GetDataAll< LordMasterData > ();
			if (lordMasterDatas != null && lordMasterDatas.Length > 0) {
				var lordMasterData = lordMasterDatas [0];    
				voiceCheckTag = lordMasterData.battle_start_voice_1;
			}

			// Settings are loaded, or created with defaults, before any OptionSettings.Data field
			// is read for the initial slider values.
			OptionSettings.LoadOrCreateDefault ();
			PauseView.PauseViewDisplayData pauseViewData = new PauseView.PauseViewDisplayData () {
				victoryCondition = string.Empty,
				voiceCheckTag = voiceCheckTag,
				items = pauseItems,
				playModeActive = OptionSettings.Data.m_playModeActive,
				cardInfoVisible = OptionSettings.Data.m_cardInfoVisible,
				voice = new PauseView.PauseViewDisplayData.VolumeSetting () {
					firstVolume = OptionSettings.Data.m_volumeVoice,
					onVolumeChanged = (v) => {
						// Each volume callback rounds the slider value up before storing it, so
						// 0.2 becomes 1 and 3.0 stays 3. It then pushes the stored volumes to the
						// sound system at once.
						OptionSettings.Data.m_volumeVoice = Mathf.CeilToInt (v);
						OptionSettings.SetVolumeForSound (SoundSystem.instance);
					},
				},
				se = new PauseView.PauseViewDisplayData.VolumeSetting () {
					firstVolume = OptionSettings.Data.m_volumeSe,
					onVolumeChanged = (v) => {
						OptionSettings.Data.m_volumeSe = Mathf.CeilToInt (v);
						OptionSettings.SetVolumeForSound (SoundSystem.instance);
					}
				},
				bgm = new PauseView.PauseViewDisplayData.VolumeSetting () {
					firstVolume = OptionSettings.Data.m_volumeBgm,
					onVolumeChanged = (v) => {
						OptionSettings.Data.m_volumeBgm = Mathf.CeilToInt (v);
						OptionSettings.SetVolumeForSound (SoundSystem.instance);
					}
				},
			};	

			// The display data is passed by reference to Setup.
			pauseView.Setup (ref pauseViewData);
		}

		public void ShowPauseButton()
		{
			m_pauseButton.SetActive (true);
		}

		public void HidePauseButton()
		{
			m_pauseButton.SetActive (false);
		}

		/// <summary>
		/// Filled by SetPrefabFloderName during Awake, and read by GetPrefab for every folder
		/// except EFFECT.
		/// </summary>
		private Dictionary<AssetPrefabFolder, string> m_prefabFolderName;

		/// <summary>
		/// EFFECT bypasses the folder map in GetPrefab and loads from "singleassets/". The other
		/// three values resolve through m_prefabFolderName.
		/// </summary>
		public enum AssetPrefabFolder
		{
			UNIT,
			INGAME_HUD,
			INGAME_PROP,
			EFFECT,
		}

		public GameObject hudCanvas{
			get{
				return m_hudCanvas;
			}
		}

		/// <summary>
		/// スコア表示を有効にします
		/// </summary>
		public void ShowPlayerScoreView() {
			m_playerScoreView.gameObject.SetActive (true);
		}


		/// <summary>
		/// スコア表示を無効にします
		/// </summary>
		public void HidePlayerScoreView() {
			m_playerScoreView.gameObject.SetActive (false);
		}

		public void ShowHudCanvas()
		{
			m_hudCanvas.gameObject.SetActive (true);
		}

		public void HideHudCanvas()
		{
			m_hudCanvas.gameObject.SetActive (false);
		}

		public void ShowPersCanvas()
		{
			m_footerUiCanvas.gameObject.SetActive (true);
		}

		public void HidePersCanvas()
		{
			m_footerUiCanvas.gameObject.SetActive (false);
		}

		public void ShowTopCanvas()
		{
			m_systemUICanvas.gameObject.SetActive (true);
		}

		public void HideTopCanvas()
		{
			m_systemUICanvas.gameObject.SetActive (false);
		}

		/*
		 * 画面を揺らす
		 */
		public void ShakeMainCamera(int shakeLevel)
		{
			// The shake is forwarded unchanged to the stage root, which owns the main camera.
			m_stageRoot.ShakeMainCamera(shakeLevel);
		}

		/// <summary>
		/// Creates the error popup through the pool under the system UI canvas, then resets its
		/// local position and scale so it sits centered at normal size.
		/// </summary>
		public PopupAnim OpenConnectErrorPopup()
		{
			GameObject obj = objectPool.InstantiatePrefab (m_connectErrorPopupPrefab.gameObject, m_systemUICanvas.transform);
			PopupAnim popup = obj.GetComponent<PopupAnim>();
			popup.transform.localPosition = Vector3.zero;
			popup.transform.localScale = Vector3.one;
			return popup;
		}

		/*
		 * デスゲームに突入したときの演出
		 */
		public void ShowSuddenDeath()
		{
			// Fires the "sudden" animator trigger. The red alert frame is also switched on, but
			// only in online battle mode.
			m_nameTimeAnimator.SetTrigger ("sudden");
			if (Utility.IsOnlineBattleMode ()) {
				EnableLastAlert ();
			}
		}

		public void StartManaBonusTimeEffect()
		{
			m_manaView.EnableManaBoostIcon ();
		}

		public void EnableLastAlert()
		{
			m_alertFrame.SetActive (true);
		}

		public void DisableLastAlert()
		{
			m_alertFrame.SetActive (false);
		}

		/// <summary>
		/// The 30-second warning is the animator's "alert" bool; Disable30SecTimeEffect clears the
		/// same flag.
		/// </summary>
		public void Enable30SecTimeEffect()
		{
			m_nameTimeAnimator.SetBool ("alert",true);
		}

		public void Disable30SecTimeEffect()
		{
			m_nameTimeAnimator.SetBool ("alert", false);
		}

		/// <summary>
		/// The replay menu's open state is kept only as the animator's "Playmenu" bool.
		/// IsReplayMenuOpened reads that same parameter back, with no separate field.
		/// </summary>
		public void OpenReplayMenu()
		{
			m_nameTimeAnimator.SetBool ("Playmenu", true);
		}

		public void CloseReplayMenu()
		{
			m_nameTimeAnimator.SetBool ("Playmenu", false);
		}

		public bool IsReplayMenuOpened()
		{
			return m_nameTimeAnimator.GetBool ("Playmenu");
		}

		/// <summary>
		/// Returns the sprite at index num with no bounds check, so num must be between zero and
		/// the array length minus one.
		/// </summary>
		public Sprite GetUnitHpNumFont(int num)
		{
			return m_unitHpNumFont[num];
		}

		public Sprite GetBaseUnitHpNumFont(int num)
		{
			return m_baseUnitHpNumFont[num];
		}

		/// <summary>
		/// Converts the world position to a screen point with the field camera, then to a local
		/// point on the unit canvas with the HUD camera.
		/// </summary>
		public void PopupDamage(int damage, Vector3 targetPos)
		{
			Vector2 localPos = Vector2.zero;
			var canvasRect = m_unitUICanvas.GetComponent<RectTransform> ();
			Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint (cameraField, targetPos);
			RectTransformUtility.ScreenPointToLocalPointInRectangle (canvasRect, screenPoint, cameraUnitUI, out localPos);
			// This label bypasses the pool: it is instantiated directly and destroyed by Unity
			// eight seconds later, so it is never returned to or reused by the pool.
			DebugDamageLogView dview = UnityEngine.Object.Instantiate (m_damageLogPrefab.gameObject, m_unitUICanvas.transform).GetComponent<DebugDamageLogView>();
			dview.SetRectTransform (localPos);
			dview.transform.localScale = Vector3.one;
			dview.SetDamage (damage.ToString ());
			dview.gameObject.SetActive (true);
			UnityEngine.Object.Destroy (dview.gameObject, 8f);
		}

		/// <summary>
		/// The home side plays on the own-side movie player and any other side on the rival player.
		/// Both build the path from the player's lord spell asset id and play without looping.
		/// </summary>
		public void PlayLordSpellMovie(Board.Side side,Model.Player player)
		{
			if (side == Board.Side.HOME) {
				string path = ResourceFile.GetFilePath (CutinPath.GetLordSpellCutinPath (player.GetLordSpellAssetID ()));
				m_myLordSpellMovie.PlayMovie (path, false);
			} else {
				string path = ResourceFile.GetFilePath (CutinPath.GetLordSpellCutinPath(player.GetLordSpellAssetID()));
				m_rivalLordSpellMovie.PlayMovie (path, false);
			}
		}

		/// <summary>
		/// Converts the 3D position to HUD coordinates and pools the popup under the HUD canvas. It
		/// passes the pool to Setup and then places the popup at that converted position.
		/// </summary>
		public void CreateUseCardPopup(Board.Side side, CardMasterData cardMaster, Vector3 pos)
		{
			Vector3 localPos = Model.InputChecker.Cast3dPositionToUIView (pos);
			UseCardPopupView fxObj = objectPool.InstantiatePrefab (m_useCardPrefab.gameObject, hudCanvas.transform ).GetComponent<UseCardPopupView>();
            fxObj.Setup( side, cardMaster ,m_objectPoolManager);
			fxObj.transform.localPosition = localPos;
		}

		/// <summary>
		/// Registers the card popup prefab with the pool with a count of 4.
		/// </summary>
		public void MakeCacheCardPopup()
		{
			m_objectPoolManager.RegistryPrefab (m_useCardPrefab.gameObject, 4);
		}

		public TutorialMovieView turoialMovie{ set; get;}

		/// <summary>
		/// Swaps which of the play and pause buttons is active. If both start active or both start
		/// inactive, the else branch still leaves only the play button shown.
		/// </summary>
		public void SwitchReplayPlayPause()
		{
			if (m_replayMenuButtonPlay.GetActive ()) {	
				m_replayMenuButtonPlay.SetActive (false);	
				m_replayMenuButtonPause.SetActive (true);	
			} else {	
				m_replayMenuButtonPlay.SetActive (true);	
				m_replayMenuButtonPause.SetActive (false);	
			}
		}

		/// <summary>
		/// Hides all four speed buttons, then shows one by index: 0 shows 0.5x, 1 shows 1x, 2 shows
		/// 2x and 3 shows 4x. Any other index leaves all four hidden.
		/// </summary>
		public void SwitchReplayGameSpeed(int speedIndex)
		{
			m_replayMenuButton05x.SetActive (false);
			m_replayMenuButton1x.SetActive (false);
			m_replayMenuButton2x.SetActive (false);
			m_replayMenuButton4x.SetActive (false);
			switch (speedIndex) {
			case 0:
				m_replayMenuButton05x.SetActive (true);
				break;
			case 1:
				m_replayMenuButton1x.SetActive (true);
				break;
			case 2:
				m_replayMenuButton2x.SetActive (true);
				break;
			case 3:
				m_replayMenuButton4x.SetActive (true);
				break;
			}
		}
	}
}
