/*
 * Fills one player's name plate in the battle room from either the local user's record or a
 * matched battle user's record, and keeps its deck-selection status display up to date. Each Setup
 * overload writes the name, level, visibility, background pair, decoration mirroring and line
 * sprite. It fills the title, arena rank and icon only when the record is non-null, and hands a
 * starting status to SetParameter. SetParameter is the single place that writes the status text,
 * its color, the parameter background and the Status property, so callers later call it alone to
 * move the plate between None, SelectDeck and Ready.
 */
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.Room
{
	public class PlayerPlate : MonoBehaviour
	{
		[SerializeField]
		private UserIcon m_lordIcon;

		[SerializeField]
		private Sprite m_bgSelfTopSpirte;           // 自分背景_上部

		[SerializeField]
		private Sprite m_bgSelfUnderSpirte;         // 自分背景_下部

		[SerializeField]
		private Sprite m_bgOpponentTopSprite;       // 対戦相手背景_上部
		
		[SerializeField]
		private Sprite m_bgOpponentUnderSprite;     // 対戦相手背景_下部
		
		[SerializeField]
		private Sprite m_bgDisableTopSprite;        // 無効背景_上部

		[SerializeField]
		private Sprite m_bgDisableUnderSprite;      // 無効背景_下部

		[SerializeField]
		private Sprite m_selectedDeckSprite;        // デッキ選択済みスプライト

		[SerializeField]
		private Sprite m_selectingDeckSprite;       // デッキ選択中スプライト

		[SerializeField]
		private Image m_playerParameterBg = null;   // プレイヤーパラメータ背景画像

		[SerializeField]
		private Color m_readyColor;                 // 準備完了時の表示色

		[SerializeField]
		private Image m_bgTop;                      // 背景_上部
		[SerializeField]
		private Image m_bgUnder;                    // 背景_下部
		
		[SerializeField]
		private ArenaIcon m_arenaIcon;              // アリーナランクアイコン
		[SerializeField]
		private Text m_arenaText;                   // アリーナポイントテキスト
		
		[SerializeField]
		private Text m_nameText;                    // ユーザー名テキスト
		[SerializeField]
		private Text m_levelText;                   // ユーザーレベルテキスト
		[SerializeField]
		private Text m_statusText;                  // ユーザー情報テキスト

		[SerializeField]
		private CanvasGroup m_activeGroup;          // 選手時表示オブジェクトグループ

		[SerializeField]
		private RectTransform m_decoration;         // 装飾用

		[SerializeField]
		private UserTitlePlate m_userTitlePlate;	// ユーザー称号

		[SerializeField]
		private ScrambleImage m_lineImage;			// ラインイメージ

		[SerializeField]
		private Sprite[] m_lineSpriteList;			// ラインイメージスプライトリスト

		public enum eStatus
		{
			None = 0,
			SelectDeck = 1,		// デッキ選択済み
			Ready = 2,		// 準備完了
		}

		private enum LineList
		{
			PLAYER = 0,
			ENEMY,
		}

		/// <summary>
		/// Assigned by Setup before GetBgSprite runs, because GetBgSprite reads it first to pick
		/// the self sprites over the opponent or disabled ones.
		/// </summary>
		public bool isSelf { get; private set; } // 自分か
		/// <summary>
		/// Decides in Setup whether the decoration keeps its normal scale or is mirrored.
		/// </summary>
		public bool isOwner { get; private set; }
		/// <summary>
		/// Changes only through SetParameter, so it always matches the status most recently drawn.
		/// </summary>
		public eStatus Status { get; private set; } // ステータス

		/// <summary>
		/// プレイヤー状態に応じた背景Sprite取得
		/// </summary>
		private Sprite GetBgSprite(UserData user, bool isGetTop)
		{
			// Self takes priority over the null check, so a self plate with no user still gets the
			// self sprites. With isSelf false and user null, the disabled pair is returned.
			if(isSelf)
			{
				return isGetTop ? m_bgSelfTopSpirte : m_bgSelfUnderSpirte;
			}
			if(user != null)
			{
				return isGetTop ? m_bgOpponentTopSprite : m_bgOpponentUnderSprite;
			}
			return isGetTop ? m_bgDisableTopSprite : m_bgDisableUnderSprite;
		}

		/// <summary>
		/// プレイヤー状態に応じた背景Sprite取得
		/// </summary>
		private Sprite GetBgSprite(BattleUserData user, bool isGetTop)
		{
			// Same priority as the UserData overload: self first, then any present opponent, and
			// the disabled pair only for a non-self empty slot.
			if(isSelf)
			{
				return isGetTop ? m_bgSelfTopSpirte : m_bgSelfUnderSpirte;
			}
			if(user != null)
			{
				return isGetTop ? m_bgOpponentTopSprite : m_bgOpponentUnderSprite;
			}
			return isGetTop ? m_bgDisableTopSprite : m_bgDisableUnderSprite;
		}

		/// <summary>
		/// 称号表示
		/// </summary>
		public void OnInstanceUserTitlePlate(GameObject go)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup(BattleUserData battleUserData, bool isOwner, bool isSelf, bool isLimitedRule)
		{
			this.isSelf		= isSelf;
			this.isOwner	= isOwner;

			// An empty slot starts at None, which clears the status text; a present opponent
			// starts at SelectDeck.
			eStatus defaultState = (battleUserData == null) ? eStatus.None : eStatus.SelectDeck;

			m_nameText.text = (battleUserData == null) ? string.Empty : battleUserData.name;
			string levelText = (battleUserData == null) ? string.Empty : battleUserData.level.ToString();
			// Under the limited rule the master constant replaces the level even when the user is
			// null, so an empty slot still gets the fixed level text.
			if(isLimitedRule)
			{
				levelText = ConstantMasterData.GetInt("battle_fixed_user_level").ToString();
			}
			m_levelText.text = levelText;
			// Alpha 0 hides the group for an empty slot; the texts above are still written.
			m_activeGroup.alpha = (battleUserData != null) ? 1 : 0;

			m_bgTop.sprite		= GetBgSprite(battleUserData, true);
			m_bgUnder.sprite	= GetBgSprite(battleUserData, false);
			
			// Non-owner plates flip the decoration horizontally through a negative X scale.
			m_decoration.localScale = isOwner ? Vector3.one : new Vector3(-1, 1, 1);

			// This overload always uses the ENEMY line sprite, even when isSelf is true; the
			// UserData overload uses PLAYER. Both rely on m_lineSpriteList holding at least two
			// entries.
			m_lineImage.sprite	= m_lineSpriteList[(int)LineList.ENEMY];

			// For a null user the title, arena and icon widgets are not written and keep whatever
			// they showed before, hidden by the zero alpha.
			if(battleUserData != null)
			{
				m_userTitlePlate.Setup(battleUserData.titleType);

				m_arenaIcon.Setup(battleUserData.rank);
				m_arenaText.text = battleUserData.rankPoint.ToString();

				m_lordIcon.Setup(battleUserData.iconId, null);
			}
			
			SetParameter(defaultState);
		}

		/// <summary>
		/// 初期化（自分用）
		/// </summary>
		public void Setup(UserData userData, bool isOwner, bool isLimitedRule)
		{
			// Forcing isSelf here makes GetBgSprite return the self sprites even when userData is
			// null.
			isSelf = true;
			this.isOwner = isOwner;

			// With rich text off, any markup in the user name shows as literal characters instead
			// of being interpreted.
			m_nameText.supportRichText = false;
			m_nameText.text = userData == null ? string.Empty : userData.name;
			string levelText = (userData == null) ? string.Empty : userData.level.ToString();
			if(isLimitedRule)
			{
				levelText = ConstantMasterData.GetInt("battle_fixed_user_level").ToString();
			}
			m_levelText.text = levelText;
			m_activeGroup.alpha = (userData != null) ? 1 : 0;

			m_bgTop.sprite		= GetBgSprite(userData, true);
			m_bgUnder.sprite	= GetBgSprite(userData, false);
			
			m_decoration.localScale = isOwner ? Vector3.one : new Vector3(-1, 1, 1);
			
			// Unlike the other overload, this always starts at SelectDeck, even for a null user.
			SetParameter(eStatus.SelectDeck);

			m_lineImage.sprite = m_lineSpriteList[(int)LineList.PLAYER];
			if(userData != null)
			{
				m_userTitlePlate.Setup(userData.title_id);

				m_arenaIcon.Setup(userData.arena_rank);
				m_arenaText.text = userData.arena_point.ToString();

				m_lordIcon.Setup(userData.icon_id);
			}
		}

		/// <summary>
		/// プレイヤー状態に関わるGUI更新
		/// </summary>
		public void SetParameter(eStatus state)
		{
			// A value outside the three cases changes no visuals but is still stored in Status
			// below.
			switch(state)
			{
				case eStatus.None:
					{
						// 文字列クリア
						m_statusText.text	= string.Empty;
						m_statusText.color	= Color.white;
						// Clearing the sprite leaves the parameter background with no image for
						// the None state.
						m_playerParameterBg.sprite = null;
						break;
					}
				case eStatus.SelectDeck:
					{
						// デッキ選択中
						m_statusText.text	= "デッキ選択中…";
						m_statusText.color	= Color.white;
						m_playerParameterBg.sprite = m_selectingDeckSprite;
						break;
					}
				case eStatus.Ready:
					{
						// 準備完了
						m_statusText.text	= "準備完了";
						m_statusText.color	= m_readyColor;
						m_playerParameterBg.sprite = m_selectedDeckSprite;
						break;
					}
			}
			Status = state;
		}
	}
}
