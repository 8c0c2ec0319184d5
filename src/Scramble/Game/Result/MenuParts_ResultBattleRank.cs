/*
 * Fills the score panel of the result ceremony. Setup fills the player and enemy rows from the
 * battle user list, then, depending on the result type, prepares the point panel and the gold,
 * guild and promotion sub-parts. The parent flow reaches the panels through the three properties
 * and starts their animations through StartPointGauge and StartPromotionAnim, which forward to the
 * child parts.
 */
namespace Scramble.Game.Result {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using System;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	using Norberex.BaseSystem.Sound;

	///-----------------------------------------------------
	/// @brief	表彰式の中身
	///-----------------------------------------------------
	public class MenuParts_ResultBattleRank : MonoBehaviour
	{
		// ==================================================================================================================================
		// コール
		// ==================================================================================================================================
		public GameObject pointObj
		{
			// These are exposed so MenuParts_ResultBattle can poll and toggle the panels' active
			// state.
			get{ return m_point.gameObject; }
		}

		public GameObject promotionObj
		{
			get{ return m_promotion.gameObject; }
		}

		public GameObject goldBonusObj
		{
			get{ return m_goldBonusObj; }
		}

		// ==================================================================================================================================
		// 公開メソッド
		// ==================================================================================================================================

		/// ---------------------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------------------
		public void Setup( int playerPoint, int enemyPoint, bool isWin, SceneRoot_Result.eResultType resultType )
		{
			// Scores are filled for every result type before the early returns.
			SetScore( playerPoint, enemyPoint );

			// EventQuestMatch uses its own point setup and EventBattle hides the point panel. Both
			// return before the gold, guild and promotion setup.
			if(resultType == SceneRoot_Result.eResultType.EventQuestMatch)
			{
				m_point.SetupEventQuestMatch();
				return;
			}
			else if(resultType == SceneRoot_Result.eResultType.EventBattle)
			{
				m_point.gameObject.SetActive(false);
				return;
			}

			m_point.Setup();

			var battleFinishData = (BattleFinishData)ServerDataPool.Instance.GetList( ServerDataPool.eDataType.BattleFinishData ).GetAtIdx( 0 );
			// Non-guild battles show the gold bonus only on a win, while guild events always show
			// the guild part with the player's points.
			if(battleFinishData.is_guild_event == false )
			{
				if(isWin)
				{
					m_gold.Setup();
				}
			}
			else
			{
				m_guild.Setup( playerPoint );
			}

			m_promotion.Setup();
		}

		/// ---------------------------------------------------------------------
		/// スコア
		/// ---------------------------------------------------------------------
		public void StartPointGauge(SceneRoot_Result.eResultType resultType, Action endCallback)
		{
			// EventQuestMatch has no gauge to play, so the callback fires at once and the caller's
			// wait ends immediately.
			if(resultType == SceneRoot_Result.eResultType.EventQuestMatch)
			{
				endCallback();
				return;
			}

			m_point.StartPointGauge( endCallback );
		}

		/// ---------------------------------------------------------------------
		/// 昇格アニメーション更新
		/// ---------------------------------------------------------------------
		public void StartPromotionAnim(int winCode, Action endCallback)
		{
			m_promotion.StartPromotionAnim(winCode, endCallback);
		}

		/// ---------------------------------------------------------------------
		/// スキップ
		/// ---------------------------------------------------------------------
		public void Skip()
		{
			m_point.Skip();
		}

		// ==================================================================================================================================
		// privateメソッド
		// ==================================================================================================================================
		private void SetScore( int playerPoint, int enemyPoint )
		{
			var serverDataPool = ServerDataPool.Instance;
			// Names and icon ids come from the battle user list, while the point values come from
			// the parameters.
			var battleUserData = (BattleUserList)serverDataPool.GetList( ServerDataPool.eDataType.BattleUserData );
			
			// プレイヤー情報
			var player = battleUserData.GetPlayer();
			m_player.Setup( player.name, playerPoint, player.iconId );

			// 対戦相手情報
			var enemy = battleUserData.GetEnemy();
			m_enemy.Setup( enemy.name, enemyPoint, enemy.iconId );
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] MenuParts_ResultBattleRankPlayer		m_player;
		[SerializeField] MenuParts_ResultBattleRankPlayer		m_enemy;
		[SerializeField] MenuParts_ResultBattleRankPoint		m_point;
		[SerializeField] MenuParts_ResultBattleRankPromotion	m_promotion;
		[SerializeField] GameObject								m_goldBonusObj;
		[SerializeField] MenuParts_ResultBattleRankGold			m_gold;
		[SerializeField] MenuParts_ResultBattleRankGuild		m_guild;
	}
}
