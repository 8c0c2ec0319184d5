/*
 * Holds two card views, before and after, and reports isLoaded only when both have loaded. The
 * user-card Setup passes prevLimitBerak <= 0 to the before view and false to the after view. The
 * master-data Setup gives both views the same card and skin.
 */
using UnityEngine;

using Scramble.Lib.Util;
using Scramble.Game.Master;
using Scramble.Game.Common.Card;
using Scramble.Lib.Api;

namespace Scramble.Game.Common.Performance
{
	/// <summary>
	/// カードのロードを待つためのやつ
	/// </summary>
	public class MenuParts_WaitCardLoading: MonoBehaviour
	{
		[SerializeField]
		private CardView m_cardView = null;
		[SerializeField]
		private CardView m_afterCardView = null;	

		//プロパティ.
		/** ロードされたか. */
		public bool isLoaded
		{
			get{ return m_cardView.isLoaded && m_afterCardView.isLoaded; }
		}
		/** カード表示対象. */
		public CardView cardView
		{
			get{ return m_cardView; }
		}
		/** カード表示対象.*/
		public CardView afterCardView
		{
			get{ return m_afterCardView; }
		}

		//セットアップ.
		public void Setup(UserCardData data, int prevLimitBerak)
		{
			m_cardView.Setup(data, null, prevLimitBerak <= 0);
			m_afterCardView.Setup(data, null, false);
		}
		public void Setup(CardMasterData cardMasterData, SkinMasterData skinMasterData)
		{
			m_cardView.Setup(cardMasterData, skinMasterData, null);
			m_afterCardView.Setup(cardMasterData, skinMasterData, null);
		}
	}
}
