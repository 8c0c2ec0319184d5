/*
 * UI plate for one fixed deck. Setup fills the title from deck master data, picks the lord picture
 * by id from an inspector list, shows the lord level and the card views, and wires the select
 * button to report this deck.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using Scramble.Game.Common.Card;

namespace Scramble.Game.Battle.Deck
{
	public class FixedDeckPlate : MonoBehaviour
	{	

		[System.Serializable]
		public struct LordSprite {
			public int id;
			public Sprite sprite;
		}

		[SerializeField]
		Text m_titleText;
		[SerializeField]
		Button m_selectButton;

		[SerializeField]
		List<CardView> m_cardViewList;

		[SerializeField]
		Image m_lordImage;

		[SerializeField]
		Text m_lordLevelText;		

		[SerializeField]
		List<LordSprite> m_lordSprites;

		public void Setup( StaticDeckData data, Action<StaticDeckData> onSelect )
		{
			var masterDeckData = StaticDeckMasterData.GetMaster(data.static_deck_id);
			m_titleText.text = masterDeckData.name;

			// LordSprite is a struct, so Find returns a default value with a null sprite when no
			// id matches, and the image then keeps its current sprite.
			var sprite = m_lordSprites.Find( ( item ) => {
				return item.id == data.lord_id;
			} );
			if( sprite.sprite != null )
			{
				this.m_lordImage.sprite = sprite.sprite;
			}

			m_lordLevelText.text = data.lord_level.ToString();

			for( int i = 0; i < data.cards.Length; ++i)
			{
				var card = data.cards[i];
				this.SetupCard(i, card.card_id, card.level);
			}

			// The lambda captures this call's data, so a click reports exactly the deck passed to
			// Setup.
			m_selectButton.onClick.AddListener( () => { onSelect(data); } );
			
		}

		void SetupCard( int cardIndex, int cardId, int level )
		{
			// Cards beyond the number of views are skipped; for example five cards with four views
			// fill views 0 to 3 and drop the fifth.
			if( cardIndex < 0 || cardIndex >= m_cardViewList.Count )
			{
				return;
			}

			var cardView = this.m_cardViewList[cardIndex];

			var userCardData = new UserCardData();
			userCardData.card_id = cardId;
			userCardData.level = level;

			cardView.Setup(userCardData,null);
		}

		
	}
}
