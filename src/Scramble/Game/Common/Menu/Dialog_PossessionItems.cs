/*
 * Lists the player's items together with monthly gacha passes in a scroll view, shows an empty
 * marker when there are no rows, and sends a row's use action to a confirmation dialog. After a
 * use, the confirmation calls OnUpdateItem, which reads both lists again from ServerDataPool and
 * rebuilds the rows.
 */
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Scramble.Lib.Api;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_PossessionItems : DialogBase 
	{
		[SerializeField]
		private UnityEngine.UI.Button m_closeButton;
		[SerializeField]
		private MenuItemScrollView m_scrollView;
		[SerializeField]
		private GameObject m_notItemObj;

		void Start () 
		{
		}

		public void Open(Scramble.Game.Master.UserItemData[] itemList)
		{
			var gachaPasList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GachaMonthlyPassData).GetDataAll<Scramble.Game.Master.GachaMonthlyPassData>();
			m_scrollView.InitializeList(itemList, gachaPasList, OpenUseConfirmation);

			// Evaluated after InitializeList, so the count reflects the rows just built.
			m_notItemObj.gameObject.SetActive( m_scrollView.GetCount == 0 );

			// The back key and the close button both close the dialog through the same button
			// object.
			BackEventOptionBase.onTapBack.AddListener(() => OnClose(m_closeButton.gameObject));
			m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

			Init();
		}

		private void OpenUseConfirmation( Scramble.Game.Master.UserItemData data, Scramble.Game.Master.ItemMasterData masterData )
		{
			// Passing true as isUseHome makes the confirmation clear cached ArcanaRecoveryData
			// before its API call. No extra use callback is given.
			ScrambleDialogUtil.ShowDialog_UseItemConfirmation( data, masterData, OnUpdateItem, null, true );
		}

		private void OnUpdateItem()
		{
			ServerDataPool pool = ServerDataPool.Instance;
			var itemList = pool.GetList( ServerDataPool.eDataType.UserItemData ).GetDataAll<Scramble.Game.Master.UserItemData>();
			var gachaPasList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GachaMonthlyPassData).GetDataAll<Scramble.Game.Master.GachaMonthlyPassData>();
			// When the refreshed item list is empty, the rows are rebuilt with the passes only, and
			// the "no items" marker is turned on when nothing remains.
			if (itemList != null && itemList.Length > 0)
			{
				m_scrollView.InitializeList(itemList, gachaPasList, OpenUseConfirmation);
			}
			else 
			{
				m_scrollView.InitializeList(itemList, gachaPasList, OpenUseConfirmation);
				m_notItemObj.gameObject.SetActive( m_scrollView.GetCount == 0 );
			}
		}
	}
}
