/*
 * Builds the battle top menu from the player's cached data and master tables. Setup fills the
 * season countdown, arena title, points, rank icon and rank effect, decides whether the campaign
 * button and friend list appear, and wires the menu buttons to popups, dialogs and scene changes.
 * Room match events are not handled here; they are passed through from the room plate so a scene
 * root can subscribe to them. Setup adds listeners without removing any, so each call adds one
 * more handler per button. Rank match, room match, replay and the two help pages are opened
 * through public click handlers that this class never registers itself.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Home.ArenaView;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Norberex.BaseSystem.Scene;
using DG.Tweening;

namespace Scramble.Game.Battle.Top
{
	public class UIBattleTop : MonoBehaviour
	{
		[SerializeField] private RoomMatchPlate m_menuRoom;
		[SerializeField] private CanvasGroup m_topCanvasGroup;
		[SerializeField] private Button m_replayButton;
		[SerializeField] private Button m_rankMatchButton;
		[SerializeField] private Button m_roomMatchButton;

		#region
		[SerializeField] private Button m_seasonBattleHelpButton;
		[SerializeField] private Text m_seasonLimitText;
		[SerializeField] private Button m_rankBattleHelpButton;
		[SerializeField] private ArenaTitle m_arenaTitle;
		[SerializeField] private Text m_arenaPoinTex;
		[SerializeField] private ScrambleImage m_arenaIcon;
		[SerializeField] private Button m_arenaButton;
		[SerializeField] private Transform m_arenaEffectTrans;	// エフェクトの特設Trans
		private GameObject m_arenaEffectObj;
		[SerializeField] private string growEffectName = "growSphere";	// エフェクト名
		[SerializeField] private string lightEffectName = "light";			// エフェクト名
		[SerializeField] private int m_effectLayer = 13;					// エフェクトのレイヤー
		[SerializeField] private Button m_treasureArenaButton;
		[SerializeField] private Button m_treasureSeasonButton;
		[SerializeField] private Button m_campaignButton;
		[SerializeField] private TreasureBoxIcon m_seasonTreasureBox;
		[SerializeField] private TreasureBoxIcon m_arenaTreasureBox;
		[SerializeField] private MenuParts_ArenaViewRateReward m_treasurePopup;
		[SerializeField] private MenuParts_ArenaViewSeasonReward m_seasonPopup;
		[SerializeField] private MenuParts_ArenaFriend m_friendList;
		[SerializeField] private GameObject m_frendButtonObj;
		[SerializeField] private Text m_notActiveFriendText;
		[SerializeField, Multiline(3)] private string m_notJoinGuildMessage;
		[SerializeField, Multiline(2)] private string m_notFriendMessage;
		[SerializeField] private string m_seasonLimitStr = "今シーズン終了まで";
		[SerializeField] private Button m_backButton;
		[SerializeField] private Menu_ArenaView m_arenaView;
		[SerializeField] private Button m_rankingButton;
		#endregion

		/// <summary>
		/// These four properties forward to m_menuRoom, so listeners added through them sit on the
		/// room plate's own events, and rule is read from the plate on every access.
		/// </summary>
		public UnityEvent onCreateRoom
		{
			get
			{
				return m_menuRoom.onClickCreateRoom;
			}
		}

		public InputField.OnChangeEvent onChangeRoomId
		{
			get
			{
				return m_menuRoom.onChangeRoomId;
			}
		}

		public UnityEvent onClickJoinRoom
		{
			get
			{
				return m_menuRoom.onClickJoinRoom;
			}
		}

		public MatchingManager.eRule rule
		{
			get
			{
				return m_menuRoom.rule;
			}
		}

		public void Setup(bool directRoom)
		{
			// The countdown is the fixed prefix followed by the time left until the league term
			// end, with the stored timestamp cast to ulong.
			m_seasonLimitText.text = m_seasonLimitStr + RealTimeManager.LeftTimeString((ulong)UserData.league_term_end_at, false);

			#region Tournament

			// レート戦の称号情報
			var serverDataPool = ServerDataPool.Instance;
			var arenaRankDataList = serverDataPool.GetList(ServerDataPool.eDataType.ArenaRankData) as ArenaRankDataList;
			var userData = UserData.GetData();

			// The rank data for the player's arena_rank drives both the title here and the effect
			// prefab path below.
			var arenaRankData = arenaRankDataList.GetWithRank(userData.arena_rank);
			m_arenaTitle.SetupWithArenaRankData(arenaRankData);

			#endregion

			#region アリーナマスターデータ

			m_arenaPoinTex.text = userData.arena_point.ToString();

			var assetMng = AssetManager.Instance;
			// Icon names pad the rank to two digits, so rank 3 loads singleassets/icon_arena_03
			// and rank 12 loads singleassets/icon_arena_12.
			string iconName = "icon_arena_" + string.Format("{0:D2}", userData.arena_rank);
			var iconSprite = assetMng.GetAsset("singleassets/" + iconName, typeof(Sprite)) as Sprite;
			m_arenaIcon.SetSprite(iconSprite);

			m_arenaButton.onClick.AddListener(OpenArenaView);

			// When the rank's effect prefab does not load, no effect is instantiated or bound.
			var arenaEffectObj = assetMng.GetAsset("singleassets/" + arenaRankData.effect_path, typeof(GameObject)) as GameObject;
			if (arenaEffectObj != null)
			{
				m_arenaEffectObj = Instantiate(arenaEffectObj);

				// The grow and light child particles get their renderer sortingOrder set to
				// m_effectLayer so they are ordered against the menu's other renderers; a child
				// without a ParticleSystem or Renderer is skipped.
				var growEffect = m_arenaEffectObj.transform.Find(growEffectName).GetComponent<ParticleSystem>();
				if (growEffect != null)
				{
					var renderer = growEffect.GetComponent<Renderer>();
					if (renderer != null)
					{
						// レイヤーを指定
						renderer.sortingOrder = m_effectLayer;
					}
				}
				var lightEffect = m_arenaEffectObj.transform.Find(lightEffectName).GetComponent<ParticleSystem>();
				if (lightEffect != null)
				{
					var renderer = lightEffect.GetComponent<Renderer>();
					if (renderer != null)
					{
						// レイヤーを指定
						renderer.sortingOrder = m_effectLayer;
					}
				}
				UGUIUtil.BindTransform(m_arenaEffectTrans, m_arenaEffectObj.transform);
			}

			// キャンペーンボタンの表示設定
			var arenaRank = ArenaRankData.GetWithRank(userData.arena_rank);
			// Campaign data comes from the reward entry linked to the player's rank, and the same
			// entry's ids and cards are captured for the help dialog.
			var battleRewardData = BattleRewardData.GetWithID(arenaRank.battle_reward_id);

			// Visible when either is_campaign or is_crush_fort_campaign is set.
			m_campaignButton.gameObject.SetActive(battleRewardData.is_campaign || battleRewardData.is_crush_fort_campaign);
			m_campaignButton.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_CampaignHelp(battleRewardData.campaign_ids, battleRewardData.campaign_cards);
			});

			// The treasure lambdas read arena_rank from the userData object captured here at the
			// moment of the click.
			m_treasureArenaButton.onClick.AddListener(() =>
			{
				OpenTreasureRewardPopup(userData.arena_rank);
			});

			//宝箱表示
			m_seasonTreasureBox.SetupSeasonTreasureWithRank(userData.arena_rank);
			m_treasureSeasonButton.onClick.AddListener(() =>
			{
				OpenTreasureSeasonPopup(userData.arena_rank);
			});

			// フレンド関連
			bool isActive = true;
			// isActive starts true, meaning the no-friend text is shown instead of the friend
			// button; a guild_id of -1 keeps it true and shows the not-joined message.
			if (userData.guild_id == -1)
			{
				m_notActiveFriendText.text = m_notJoinGuildMessage;
			}
			else
			{
				var friendDatas = FriendData.GetWithArenaRank(userData.arena_rank);
				// If the list is null, empty or starts with null, isActive stays true but the text
				// is left as it was.
				if (friendDatas != null && friendDatas.Length > 0 && friendDatas[0] != null)
				{
					//自分以外にギルドに入っているプレイヤーがいる事を確認
					for (int i = 0; i < friendDatas.Length; i++)
					{
						// The first entry whose id differs from the player's ends the loop with
						// isActive false: a list holding only the player keeps the not-friend
						// message, while [player, other] shows the friend button and list.
						if (userData.id == friendDatas[i].id)
						{
							continue;
						}

						isActive = false;
						break;
					}

					if (isActive)
					{
						m_notActiveFriendText.text = m_notFriendMessage;
					}
				}
			}

			// The text and the friend button are always shown opposite each other, and the friend
			// list is filled only when the button is shown.
			m_notActiveFriendText.gameObject.SetActive(isActive);
			m_frendButtonObj.SetActive(!isActive);

			if (!isActive)
			{
				m_friendList.Setup(userData.arena_rank);
			}

			// Back returns to the Home scene with no arguments.
			m_backButton.onClick.AddListener(() =>
			{
				Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Home", null);
			});
			m_rankingButton.onClick.AddListener(() =>
			{
				ScrambleDialogUtil.ShowDialog_Ranking(null, 0);
			});

			#endregion

			// directRoom opens the room plate right away, making the same call as
			// OnClickRoomMatch.
			if (directRoom)
			{
				m_menuRoom.Setup();
			}
		}

		/// <summary>
		/// The arena view runs its Setup coroutine on this component and is hidden again through
		/// the callback passed to it.
		/// </summary>
		private void OpenArenaView()
		{
			m_arenaView.gameObject.SetActive(true);
			StartCoroutine(m_arenaView.Setup(() =>
			{
				m_arenaView.gameObject.SetActive(false);
			}));
		}

		/// <summary>
		/// WebViewWindow.Setup is called before each VisibleWindow coroutine, which receives the
		/// page id; the rank help below differs only in that id.
		/// </summary>
		public void OnClickSeasonBattleHelp()
		{
			WebViewWindow.Instance.Setup();
			StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.RateBattleSeasonSystem));
		}

		public void OnClickRankBattleHelp()
		{
			WebViewWindow.Instance.Setup();
			StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.RateBattle));
		}

		/// <summary>
		/// アリーナ報酬ポップアップ表示
		/// </summary>
		private void OpenTreasureRewardPopup(int rank)
		{
			// An already open popup is left as it is, so repeated taps do not rerun its Setup.
			if (m_treasurePopup.gameObject.GetActive())
				return;

			m_treasurePopup.gameObject.SetActive(true);
			m_treasurePopup.Setup(rank);
		}

		/// <summary>
		/// シーズン報酬ポップアップ表示
		/// </summary>
		private void OpenTreasureSeasonPopup(int rank)
		{
			// Same guard as the arena reward popup above.
			if (m_seasonPopup.gameObject.GetActive())
				return;

			m_seasonPopup.gameObject.SetActive(true);
			m_seasonPopup.Setup(rank);
		}

		public void OnClickRankMatch()
		{
			// レートマッチの対戦設定(MasterData)
			int rate_battle_id = ConstantMasterData.GetInt("rate_battle_id");
			// The rate battle is found through the id stored under rate_battle_id in the constant
			// master data, and its bonus cards come from the reward entry for the player's arena
			// rank.
			var battleGetData = BattleGetData.GetWithId(rate_battle_id);

			var userData = UserData.GetData();
			var arenaRank = ArenaRankData.GetWithRank(userData.arena_rank);
			var battleRewardData = BattleRewardData.GetWithID(arenaRank.battle_reward_id);
			var campaignCardIdList = battleRewardData.campaign_card_ids;

			//バトルIDをシーン引数に渡す
			var sceneArg = new Dictionary<string,object>(1);
			// SortieReady receives three arguments: mode holds the battle id, battleType is the
			// string rateBattle, and bonus_card_ids holds the campaign card id list.
			sceneArg.Add("mode", battleGetData.id);
			sceneArg.Add("battleType", "rateBattle");
			sceneArg.Add("bonus_card_ids", campaignCardIdList);

			SceneChanger.Instance.Change("SortieReady", sceneArg);
		}

		public void OnClickRoomMatch()
		{
			m_menuRoom.Setup();
		}

		public void OnClickReplay()
		{
			StartCoroutine(LoadReplayData());
		}

		private IEnumerator LoadReplayData()
		{
			yield return null;
		}
	}
}
