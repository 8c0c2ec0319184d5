/*
 * Shows a banned card's name in a scroll row by looking its card id up in the pooled card master
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

using Scramble.Game.Master;
using Scramble.Lib.Api;

public class BanCardNode : ScrollItem 
{
	[SerializeField] Text m_cardNameText;

	public void Init(UserCardData data)
	{
		var lister = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
		var card_master = lister.Search(data.card_id.ToString()) as CardMasterData;
		// An id missing from the master list leaves the label text unchanged.
		if (card_master != null) 
		{
			m_cardNameText.text = card_master.name;
		}
	}

	public override void UpdateView( object viewData = null )
	{
	}

}
