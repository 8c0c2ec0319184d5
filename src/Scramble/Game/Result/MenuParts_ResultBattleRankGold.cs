/*
 * Shows the gold bonus part of the result screen, enabled by MenuParts_ResultBattleRank for a won
 * non-guild battle. It takes the gold count from the gold bonus data and subtracts the Gold
 * rewards of the crush-fort bonus. It writes the difference into a text placeholder and switches
 * between the gold object and the limit-reached object.
 */
namespace Scramble.Game.Result {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	using System;

	///-----------------------------------------------------
	/// @brief	表彰式の中身
	///-----------------------------------------------------
	public class MenuParts_ResultBattleRankGold : MonoBehaviour 
	{
		// ==================================================================================================================================
		// 公開メソッド
		// ==================================================================================================================================

		/// ---------------------------------------------------------------------
		/// Start
		/// ---------------------------------------------------------------------
		void Start () 
		{
		}

		/// ---------------------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------------------
		public void Setup()
		{	
			gameObject.SetActive( true );

			var serverDataPool = ServerDataPool.Instance;
			var goldBonus = (GoldBonusesData)serverDataPool.GetList( ServerDataPool.eDataType.GoldBonusesData ).GetAtIdx( 0 );
			var resultCrushFortBonus = ResultCrushFortBonusData.GetData();

			int getGold = 0;
			// The quantities of all Gold-type rewards are summed, and other reward types are
			// ignored.
			foreach( var reward in resultCrushFortBonus.rewards )
			{
				if( reward.type_enum == RewardMasterData.eRewardType.Gold )
				{
					getGold += reward.quantity;
				}
			}

			// "99,999" in the text is replaced by gold_count minus the crush-fort gold; for
			// example, a gold_count of 1500 with 300 crush-fort gold displays 1200.
			m_getGoldText.text = m_getGoldText.text.Replace( "99,999", ( goldBonus.gold_count - getGold ).ToString() );
			// The small limit object is turned on only when gold_bonus_count is 0 and
			// is_limit_over is false. It is never turned off here.
			if(goldBonus.gold_bonus_count == 0 && goldBonus.is_limit_over == false)
			{
				m_smallLimitObj.SetActive(true);
			}

			// Exactly one of the limit object and the gold object ends up active, chosen by
			// is_limit_over.
			m_limitObj.SetActive( goldBonus.is_limit_over );
			m_getGoldObj.SetActive( !goldBonus.is_limit_over );
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] GameObject				m_getGoldObj;
		[SerializeField] Text					m_getGoldText;
		[SerializeField] GameObject				m_limitObj;
		[SerializeField] GameObject				m_smallLimitObj;
    }
}
