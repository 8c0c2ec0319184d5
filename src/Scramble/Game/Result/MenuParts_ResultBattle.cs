/*
 * Plays the battle result ceremony step by step. Setup stores the scores and result type, picks
 * which title object to show, and presets animator parameters and flags for the treasure box, the
 * arena rank change and the promotion state. It then starts BattleResultFlow, which drives an
 * Animator with triggers and waits on callbacks from child parts: crush-fort bonus, rank
 * promotion, point gauge, promotion movies and treasure chest. Each wait is guarded by a local
 * isEndAction flag that the callback sets. Some waits poll whether a child object has become
 * active, such as objects switched on by the SetActive helpers at the end, and the caller's
 * endCallback runs after the treasure step.
 */
namespace Scramble.Game.Result {
	using UnityEngine;
	using System.Collections;
	using System;
	using Norberex.BaseSystem.Sound;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	using Scramble.Game.Sound;

	///-----------------------------------------------------
	/// @brief	バトル結果
	///-----------------------------------------------------
	public class MenuParts_ResultBattle : MonoBehaviour
    {
		// ==================================================================================================================================
		// 公開メソッド
		// ==================================================================================================================================

		/// ---------------------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------------------
		public void Setup( Action endCallback, SceneRoot_Result.eResultType resultType, int playerPoint, int enemyPoint, int winCode, int crushCampCount, int crushFortCount )
		{
			// The loading overlay is closed and this panel is shown before any data is read.
			Menu_NowLoading.Instance.Deactive( true );
			gameObject.SetActive( true );

	
			// 表彰式のタイトル
			var battleFinishData = (BattleFinishData)ServerDataPool.Instance.GetList( ServerDataPool.eDataType.BattleFinishData ).GetAtIdx( 0 );
			// The rank title shows for event quest matches and for any non-guild battle. Among
			// guild-event results, EventBattle shows neither title and every other type shows the
			// guild title.
			if( resultType == SceneRoot_Result.eResultType.EventQuestMatch || !battleFinishData.is_guild_event )
			{
				// 指定なし、ギルドイベントではない
				m_rankTitleObj.SetActive( true );
				m_guildTitleObj.SetActive( false );
			}
			else if( resultType == SceneRoot_Result.eResultType.EventBattle )
			{
				// 擬似戦はなし
				m_rankTitleObj.SetActive( false );
				m_guildTitleObj.SetActive( false );
			}
			else 
			{
				// ギルドイベント
				m_rankTitleObj.SetActive( false );
				m_guildTitleObj.SetActive( true );
			}

			m_endCallback = endCallback;
			// The fields are assigned before the three helpers below, which read m_resultType; the
			// coroutine reads the rest.
			m_resultType = resultType;
			m_playerPoint = playerPoint;
			m_enemyPoint = enemyPoint;
			m_winCode = winCode;
			m_crushCampCount = crushCampCount;
			m_crushFortCount = crushFortCount;

			// These set the "Treasure" and "ArenaRank" animator parameters, m_arenaRankAnim and
			// the promotion flags before the flow starts branching on them.
			SetExistTreasure();
			SetArenaRankAnim();
			SetPromotionStatus();

			StartCoroutine(BattleResultFlow());
		}

		/// ---------------------------------------------------------------------
		/// 表彰項目の制御項目
		/// ---------------------------------------------------------------------
		IEnumerator BattleResultFlow()
		{
			bool isEndAction = false;

			//　ランキング文章セットアップ
			m_rank.Setup( m_playerPoint, m_enemyPoint, m_winCode == 1, m_resultType );

			bool isPromotion = false;

			// Only the Battle type reads the arena status at battle start; for other types
			// isPromotion stays false.
			if(m_resultType == SceneRoot_Result.eResultType.Battle)
			{
				ArenaStatusData arenaInfo = BattleStartData.GetData().arena_info;
				isPromotion = arenaInfo.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion;
			}

			ResultCrushFortBonusData resultCrushFortBonus = ResultCrushFortBonusData.GetData();
			// The crush-fort bonus step runs only during that campaign and only when at least one
			// reward exists. It then blocks until its callback sets isEndAction.
			if(resultCrushFortBonus.is_crush_fort_campaign)
			{
				if(resultCrushFortBonus.rewards != null && resultCrushFortBonus.rewards.Length > 0)
				{
					isEndAction = false;

					m_crushFort.Setup(m_crushCampCount, m_crushFortCount, () => { isEndAction = true; });

					while(!isEndAction)
					{
						yield return null;
					}
				}
			}

			// EventBattle skips the promotion, point gauge, rank icons and tutorials. It only
			// fires ArenaPoint and ArenaPointEnd one frame apart.
			if( m_resultType != SceneRoot_Result.eResultType.EventBattle )
			{
				// 昇格バトル
				if(isPromotion)
				{
					m_animator.SetTrigger("Promotion");

					// After the Promotion trigger, the flow waits until promotionObj becomes
					// active before starting its animation.
					while(!m_rank.promotionObj.GetActive())
					{
						yield return null;
					}

					isEndAction = false;

					// 各キャンバス演出関係
					m_rank.StartPromotionAnim( m_winCode, () => { isEndAction = true; } );

					// 勝敗演出アニメーション終了待ち
					while(!isEndAction)
					{
						yield return null;
					}

					// The promotion-end movie plays only when the status went from non-Normal back
					// to Normal, with winCode passed through.
					if(m_isPromotionEnd)
					{
						isEndAction = false;

						// 昇格成功
						m_promotionMovie.SetupPromotionEnd(m_winCode, () => { isEndAction = true; });

						while(!isEndAction)
						{
							yield return null;
						}
					}
				}

				// スコアガウンゲージアニメ
				if(!isPromotion || m_isPromotionEnd)
				{
					// Without a promotion end the flow fires ArenaPoint; after a promotion end it
					// swaps the promotion panel for the point panel directly. Either way, the wait
					// below ends once pointObj is active.
					if(!m_isPromotionEnd)
					{
						m_animator.SetTrigger("ArenaPoint");
					}
					else
					{
						m_rank.promotionObj.SetActive(false);
						m_rank.pointObj.SetActive(true);
						
					}

					while(!m_rank.pointObj.GetActive())
					{
						yield return null;
					}

					var battleFinishData = (BattleFinishData)ServerDataPool.Instance.GetList( ServerDataPool.eDataType.BattleFinishData ).GetAtIdx( 0 );
					// For a guild-event loss the gauge starts half a second later.
					if(battleFinishData.is_guild_event && m_winCode != 1)
					{
						yield return new WaitForSeconds(0.5f);
					}

					isEndAction = false;

					m_rank.StartPointGauge(m_resultType, () => { isEndAction = true; });

					while(!isEndAction)
					{
						yield return null;
					}
				}

				// 昇格の表彰
				if(m_isPromotionStart)
				{
					// When the status moved from Normal to something else, the promotion-start
					// movie plays after the gauge.
					isEndAction = false;

					// 昇格成功
					m_promotionMovie.SetupPromotionStart(() => { isEndAction = true; });

					// 実績アニメーション終了待ち
					while(!isEndAction)
					{
						yield return null;
					}
				}

				// One frame passes before ArenaPointEnd, the same pattern as the event branch.
				yield return null;

				m_animator.SetTrigger("ArenaPointEnd");

				// ランク変動 UI
				if(m_arenaRankAnim == 1)
				{
					// m_arenaRankAnim comes from SetArenaRankAnim: 1 shows the up icon, -1 the
					// down icon, and 0 neither.
					m_arenaUpIcon.Setup();
				}
				else if(m_arenaRankAnim == -1)
				{
					m_arenaDownIcon.Setup();
				}

				// まず負け解説チュートリアルが出たら表彰式を止める
				if(m_winCode != 1)
				{
					// 負け解説チュートリアルが終わるまで待つ
					TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.RESULT );
					// The loss tutorial is started first and the flow waits while the tips window
					// is open. The second tutorial is started without waiting.
					while( TutorialTipsManager.Instance.isOpen ){ yield return null; }

					// その後で初クリア解説を見せる
					TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.IF_RANK_MATCH );
				}
			}
			else
			{
				// イベントバトル
				m_animator.SetTrigger("ArenaPoint");

				yield return null;

				m_animator.SetTrigger("ArenaPointEnd");
			}

			// ここまでくると決定すればいいはず
			isEndAction = false;

			// The treasure chest step is last for every result type, and its callback is the only
			// route to endCallback.
			m_treasure.Setup( m_resultType, ()=>{ isEndAction = true; } );

			while( !isEndAction )
			{
				yield return null;
			}

			m_endCallback();
		}


		void SetExistTreasure()
		{
			int treasureId = 0;

			// Battle and EventBattle read the box id from the battle finish data, and other types
			// from the event quest finish data. If the data object is missing, the id stays 0 and
			// "Treasure" is set to false.
			if(m_resultType == SceneRoot_Result.eResultType.Battle || m_resultType == SceneRoot_Result.eResultType.EventBattle)
			{
				BattleFinishData battleFinishData = BattleFinishData.GetData();

				if(battleFinishData != null)
				{
					treasureId = battleFinishData.treasure_box_id;
				}
			}
			else
			{
				EventQuestFinishData eventQuestFinishData = EventQuestFinishData.GetData();

				if(eventQuestFinishData != null)
				{
					treasureId = eventQuestFinishData.treasure_box_id;
				}
			}

			m_animator.SetBool(
				"Treasure",
				treasureId != 0
			);
		}


		void SetArenaRankAnim()
		{
			// EventQuestMatch forces ArenaRank to 0 without reading the battle data.
			if(m_resultType == SceneRoot_Result.eResultType.EventQuestMatch)
			{
				// 闘技場ランク計算を止める
				m_arenaRankAnim = 0;
				m_animator.SetInteger("ArenaRank", m_arenaRankAnim);

				return;
			}

			// ランク取得
			ServerDataPool serverDataPool = ServerDataPool.Instance;

			BattleStartData battleStartData = (BattleStartData)serverDataPool.GetList( ServerDataPool.eDataType.BattleStartData ).GetAtIdx( 0 );
			BattleFinishData battleFinishData = (BattleFinishData)serverDataPool.GetList( ServerDataPool.eDataType.BattleFinishData ).GetAtIdx( 0 );

			int oldRank = battleStartData.arena_rank;
			int currentRank = battleFinishData.arena_rank;

			m_arenaRankAnim = 0;

			// Trace: a start rank of 3 and a finish rank of 5 give 1, 5 to 3 gives -1, and equal
			// ranks give 0.
			if(oldRank < currentRank)
			{
				m_arenaRankAnim = 1;
			}
			else if(currentRank < oldRank)
			{
				m_arenaRankAnim = -1;
			}

			m_animator.SetInteger("ArenaRank", m_arenaRankAnim);
		}


		void SetPromotionStatus()
		{
			// The promotion flags are only set for Battle results. Both start false, and at most
			// one becomes true per call.
			if(m_resultType != SceneRoot_Result.eResultType.Battle)
			{
				return;
			}
			
			var preStatus = BattleStartData.GetData().arena_info.arena_status_enum;
			var postStatus = ArenaStatusData.GetData().arena_status_enum;
			
			// Normal to non-Normal sets m_isPromotionStart, and non-Normal to Normal sets
			// m_isPromotionEnd; any other pair leaves both unchanged.
			if(preStatus == ArenaStatusData.eArenaStatus.Normal 
			&& postStatus != ArenaStatusData.eArenaStatus.Normal)
			{
				m_isPromotionStart = true;
			}
			else if(preStatus != ArenaStatusData.eArenaStatus.Normal 
			&& postStatus == ArenaStatusData.eArenaStatus.Normal)
			{
				m_isPromotionEnd = true;
			}
		}

		// ===========================================================
		// 筐体用処理
		// ===========================================================

		/// ---------------------------------------------------------
		/// 筐体用処理　闘技場宝箱SE
		/// ---------------------------------------------------------
		void PlayTreasureBoxSE()
		{
			m_treasure.PlayTreasureBoxSE();
		}

		/// ---------------------------------------------------------
		/// 筐体用処理　闘技場アップ効果音
		/// ---------------------------------------------------------
		void PlayArenaUpSE()
		{
			SoundResource resource = SoundNameList.GetResource(SoundNameList.SE.RESULT_ARENA_RANK_UP);
			SoundSystem.instance.Play(resource);
		}

		/// ---------------------------------------------------------
		/// 筐体用処理　闘技場ダウン効果音
		/// ---------------------------------------------------------
		void PlayArenaDownSE()
		{
			SoundResource resource = SoundNameList.GetResource(SoundNameList.SE.RESULT_ARENA_RANK_DOWN);
			SoundSystem.instance.Play(resource);
		}
		
		/// <summary>
		/// Activating pointObj ends the wait loop in BattleResultFlow that polls it.
		/// </summary>
		void SetActiveArenaPoint()
		{
			m_rank.pointObj.SetActive(true);
		}

		void SetActivePromotion()
		{
			// Likewise, activating promotionObj releases the wait that follows the Promotion
			// trigger.
			m_rank.promotionObj.SetActive(true);
		}

		void SetActiveGoldBonus()
		{
			m_rank.goldBonusObj.SetActive(true);
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] Animator						m_animator;
		[SerializeField] MenuParts_ResultBattleRank		m_rank;
		[SerializeField] MenuParts_ResultBattleRankPromotionMovie	m_promotionMovie;
		[SerializeField] MenuParts_ResultBattleRankIcon	m_arenaUpIcon;
		[SerializeField] MenuParts_ResultBattleRankIcon	m_arenaDownIcon;
		[SerializeField] MenuParts_ResultTreasureChest	m_treasure;
		[SerializeField] Menu_CrushFortBonus			m_crushFort;
		[SerializeField] GameObject						m_rankTitleObj;
		[SerializeField] GameObject						m_guildTitleObj;

		// ==================================================================================================================================
		// メンバ変数
		// ==================================================================================================================================
		Action m_endCallback;
		SceneRoot_Result.eResultType m_resultType;
		int m_playerPoint;
		int m_enemyPoint;
		int m_arenaRankAnim;
		int m_winCode;
		bool m_isPromotionStart;
		bool m_isPromotionEnd;
		int m_crushCampCount;
		int m_crushFortCount;
    }
}
