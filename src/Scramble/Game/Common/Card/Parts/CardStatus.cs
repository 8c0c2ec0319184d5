/*
 * Lists a card's parameters in a fixed set of CardStatusChild rows, chosen by a page index given
 * to SetIndex. Setup stores the card's detail table id, level and max level, then replays the last
 * index, so SetIndex may be called before or after Setup. For a set index, rows are filled from
 * the server parameter data for that table starting at index * 3. The no-data object shows when
 * every row ends up hidden, and index -1 hides all rows.
 */
namespace Scramble.Game.Common.Card.Parts
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;

	/// <summary>
	/// カードのステータス.
	/// </summary>
	public class CardStatus : AbstractCardParts
	{
		#region member
		[SerializeField]
		private List<CardStatusChild>		m_status;
		[SerializeField]
		private	GameObject					m_nodata;

		private	int							m_detailId;
		private	int							m_level;
		private	int							m_maxLevel;
		private bool						m_isSetup;
		/// <summary>
		/// -1 means no page is selected, which hides every row and the no-data object.
		/// </summary>
		private	int							m_index		= -1;

		#endregion member


		#region public function

		public void SetIndex( int index )
		{
			m_index		= index;
			// Before Setup only the index is remembered, and Setup applies it later.
			if( !m_isSetup )
			{
				return;
			}
			
			UnitCardParameterData[] parameters = null;
			if( index != -1 )
			{
				parameters			= ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitCardParameterData).SearchAll( "unit_detail_table_id", m_detailId ) as UnitCardParameterData[];
			}

			int							excess		= 0;
			foreach( CardStatusChild status in m_status )
			{
				if( index == -1 )
				{
					status.gameObject.SetActive( false );
					continue;
				}

				// excess counts rows already filled. With index 1 and two rows filled, the next
				// row reads parameter 5. A title of "0" hides the row without raising excess.
				int						count		= excess + index * 3;
            
				if( parameters.Length <= count )
				{
					// 不足分はもういないのでこの時点で消したものはすべて消している
					status.gameObject.SetActive( false );
					continue;
				}
            
				string					title       = parameters[count].title;
				if( title == "0" )
            	{
	                status.gameObject.SetActive( false );
	                continue;
	            }
	            status.gameObject.SetActive( true );
	            // GetParameter receives the stored level and 25. The row then hides itself in
	            // CardStatusChild.Setup if the returned value is empty.
	            string                  value       = parameters[count].GetParameter( m_level , 25);
	            status.Setup( title, value );
	            excess++;
			}

			// Reads each row's activeSelf, so rows hidden for an empty value also count towards
			// showing the no-data object.
			m_nodata.SetActive( index != -1 && m_status.TrueForAll( item => !item.cachedGameObject.activeSelf ) );
		}

		public override void Setup( UserCardData userCardData )
		{
			base.Setup( userCardData );
			this.Setup( userCardData.GetCardMaster(), userCardData.level, userCardData.limit_break );
		}

		public override void Setup( CardMasterData cardMasterData )
		{
			base.Setup( cardMasterData );
			// Master-only cards are shown at level 1. A limit break of -1 selects the overall max
			// level instead of the one for a given limit break.
			this.Setup( cardMasterData, 1, -1 );
		}

		private void Setup( CardMasterData cardMasterData, int level, int limitBreak )
		{
			m_detailId			= cardMasterData.unit_detail_table_id;
			m_level				= level;
            if (limitBreak == -1)
            {
                m_maxLevel = cardMasterData.GetMaxLevel();
            }
            else
            {
                m_maxLevel = cardMasterData.GetMaxLevelNow(limitBreak);
            }
			m_isSetup			= true;

			this.SetIndex( m_index );
		}
		#endregion public function
	}
}
