/*
 * Dialog that lists fixed decks as plates and reports the choice through one callback. Open spawns
 * a plate per deck under the anchor. Picking a plate closes the dialog and passes that deck on,
 * while Close passes null instead.
 */
using UnityEngine;
using System;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Game.Battle.Deck;
using UnityEngine.UI;

public class DialogFixedDeckSelect : DialogBase
{
	[SerializeField]
	GameObject m_fixedDeckPlatePrefab;	
	[SerializeField]
	RectTransform m_plateAnchor;

	Action<StaticDeckData> m_onSelect = null;

	public void Open( StaticDeckData[] staticDeckData, Action<StaticDeckData> onSelect )
	{
		this.m_onSelect = onSelect;

		// The callback is stored before this check, so Close can still report null when no plates
		// were built.
		if( staticDeckData == null || staticDeckData.Length == 0 )
		{
			return;
		}

		foreach( var suitableDeckData in staticDeckData )
		{
			var fixedDeckPlate = GameObject.Instantiate( m_fixedDeckPlatePrefab, m_plateAnchor ).GetComponent<FixedDeckPlate>();
			fixedDeckPlate.Setup( suitableDeckData,
				( deck ) => 
				{
					OnClose();
					if(this.m_onSelect != null)
					{
						this.m_onSelect(deck);
					}
				} 
			);

		}

		UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate( this.m_plateAnchor );
	}

	public void Close()
	{
		OnClose();

		if ( this.m_onSelect != null )
		{
			this.m_onSelect( null );
		}
	}
}
