/*
 * Fills one side of the versus screen from a BattleUserData: the win streak drawn with digit
 * sprites, the promotion marker, title, arena rank and points, guild, player name and level, and
 * the lord's icon, name, level and picture. Setup does it all in one call. battleMode decides
 * whether the versus-only parts appear, and isAI replaces the rank display with the local user's
 * arena rank and blanks the point text.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Norberex.BaseSystem.AB;
using UnityEngine.UI;

namespace Scramble.Game.Battle.VS
{
	// ----------------------------------------------
	// PlayerPlate
	// ===============================================
	public class PlayerPlate : MonoBehaviour
	{
		private PlayerNamePlate m_playerNamePlate;
		[SerializeField] private ScrambleImage m_lordImage;
		[SerializeField] private ScrambleImage m_usImage;
		[SerializeField] private ScrambleImage m_doubleDigit;
		[SerializeField] private ScrambleImage m_digit;
		[SerializeField] private CanvasGroup m_wininngCountGroup;
		[SerializeField] private List<Sprite> m_numbers;
		[SerializeField] private List<Sprite> m_numbersAlpha;
		[SerializeField] private GameObject m_promotion;
		[SerializeField] private Text m_playerNameText;
		[SerializeField] private Text m_playerLevelText;
		[SerializeField] private UserIcon m_lordIcon;
		[SerializeField] private Text m_lordNameText;
		[SerializeField] private Text m_lordLevelText;
		[SerializeField] private UserTitlePlate m_titleIcon;
		[SerializeField] private Text m_arenaPointText;
		[SerializeField] private ArenaIcon m_arenaIcon;
		[SerializeField] private ScrambleImage m_guildIcon;
		[SerializeField] private Text m_guildNameText;
		[SerializeField] private GameObject m_textImageObj;
		[SerializeField] private GameObject m_arenaPointObj;

		private GameObject m_cachedGameObject = null;
		private Transform m_cachedTransform = null;

		/// <summary>
		/// Lord display names mapped to sprite asset names loaded under "singleassets/"; a name not
		/// listed leaves the lord image unchanged.
		/// </summary>
		private Dictionary<string, string> m_lordImageFileDic = new Dictionary<string, string>() {
			{"ディアナ", "ui_vs_load_f001"},
			{"トレイシー", "ui_vs_load_f003"},
			{"フィート", "ui_vs_load_m001"},
			{"オレール", "ui_vs_load_m004"},
		};

		//------------------------- 

		public GameObject cachedGameObject {
			// Cached lazily, and also filled in Awake.
			get {
				if (m_cachedGameObject == null) {
					m_cachedGameObject = this.gameObject;
				}
				return m_cachedGameObject;
			}
		}

		public Transform cachedTransform {
			get {
				if (m_cachedTransform == null) {
					m_cachedTransform = this.transform;
				}
				return m_cachedTransform;
			}
		}

		//------------------------- エントリポイント

		/// <summary>Awake</summary>
		void Awake()
		{
			// goToChildPath の初期化
			m_cachedGameObject = this.gameObject;
			m_cachedTransform = this.transform;
		}

		/// <summary>Start</summary>
		void Start()
		{
		}

		/// <summary>プレイヤー名表示プレート生成コールバック</summary>
		/// <param name="go">模写バトル１勝目用プレイヤー名プレート</param>
		public void OnInstancePlayerNamePlate(GameObject go)
		{
			// Keeps the PlayerNamePlate component of the created object.
			m_playerNamePlate = go.GetComponent<PlayerNamePlate>();
		}

		public void Setup(BattleUserData data, string battleMode, bool isAI = false)
		{
			// Only mode "vs" shows the text image and arena points; any other mode, including an
			// empty one, hides them.
			m_textImageObj.SetActive(battleMode == "vs");
			m_arenaPointObj.SetActive(battleMode == "vs");

			// A promotion win forces the streak to 0, which hides the streak plate.
			int winningCount = data.isPromotion ? 0 : data.nowSuccessionWinningCount;
			this.SetupWinningCount(winningCount);
			this.SetupPromotion(data.isPromotion);
			m_titleIcon.Setup(data.titleId);
			m_arenaPointText.text = data.rankPoint.ToString();
			if(isAI)
			{
				m_arenaIcon.Setup(UserData.GetData().arena_rank, false);
				m_arenaPointText.text = " ";
			}
			else
			{
				m_arenaIcon.Setup(data.rank, false);
			}
			
			m_guildNameText.text = data.guildName;
			
			// An empty guild name hides the guild icon; otherwise the sprite is chosen by the
			// guild icon ID.
			if (string.IsNullOrEmpty(m_guildNameText.text)) {
				m_guildIcon.gameObject.SetActive(false);
			} else {
				m_guildIcon.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(data.guildIconId), null);
			}

			// プレイヤー
			m_playerLevelText.text = data.level.ToString();
			m_playerNameText.text = data.name;
			m_lordIcon.Setup(data.iconId);

			ServerDataPool sPool = ServerDataPool.Instance;
			var lordMasterDataList = sPool.GetList(ServerDataPool.eDataType.LordMasterData).GetDataAll<LordMasterData>();

			int[] preLordIds = {
				1001,
				2001,
				1003,
				2004,
			};

			for (int i = 0; i < preLordIds.Length; i++) {
				// The lord entry is matched by data.lordId; the first match sets the name and, if
				// that name is in m_lordImageFileDic, the image, then the loop ends; with no
				// match, name and image stay as they were.
				LordMasterData lordMasterData = lordMasterDataList.FirstOrDefault(x => x.id == data.lordId);
				if (lordMasterData == null) {
					continue;
				}
				m_lordNameText.text = lordMasterData.name; // 表示せず予め画像に含まれている
				string imageFileName = string.Empty;
				m_lordImageFileDic.TryGetValue(lordMasterData.name, out imageFileName);
				if (!string.IsNullOrEmpty(imageFileName)) {
					m_lordImage.sprite = AssetManager.Instance.GetAsset("singleassets/" + imageFileName, typeof(Sprite)) as Sprite;
				}
				break;
			}
			m_lordLevelText.text = data.deck.lordLevel.ToString();
		}

		/// <summary>連勝数を更新する。</summary>
		private void SetupWinningCount(int winningCount)
		{
			// Streaks of 0 or 1 hide the plate through its alpha and skip the digits.
			bool isLowerWinning2 = (winningCount <= 1) ? true : false;
			//プレート隠し
			m_wininngCountGroup.alpha = isLowerWinning2 ? 0: 1f;

			if (isLowerWinning2) {
				return;
			}

			// The tens digit appears only above 9. Example: 23 shows sprite 2 then sprite 3, while
			// 7 shows only sprite 7. The tens index is winningCount / 10, so both sprite lists
			// need an entry at that index.
			m_doubleDigit.enabled = (9 < winningCount) ? true : false;
			if (9 < winningCount) {
				int digitOnePlace = winningCount / 10;
				m_doubleDigit.SetSprite(m_numbers[digitOnePlace], m_numbersAlpha[digitOnePlace]);
			}
			int digitNum = winningCount % 10;
			m_digit.SetSprite(m_numbers[digitNum], m_numbersAlpha[digitNum]);
		}

		/// <summary>戦績を更新する。</summary>
		/// <param name="isPromotion">昇格勝利しているか。</param>
		private void SetupPromotion(bool isPromotion)
		{
			//プレート隠し
			m_promotion.SetActive(isPromotion);
		}
	}
}
