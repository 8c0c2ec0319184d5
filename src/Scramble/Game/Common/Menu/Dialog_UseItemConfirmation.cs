/*
 * Confirms using one item, or spending stones to recover stamina, and shows the subject in an
 * embedded MenuItemNode. Pressing Use starts a coroutine that shows the connecting indicator,
 * clears cached ArcanaRecoveryData when opened from home, waits for the API call, reloads the
 * header, runs the caller's close callback, and closes. A close-complete callback set at the start
 * of the coroutine then opens the result dialog and hands it the use callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_UseItemConfirmation : DialogBase 
	{
		[SerializeField]
		private UnityEngine.UI.Button m_useButton;
		[SerializeField]
		private UnityEngine.UI.Button m_cancelButton;
		[SerializeField]
		private MenuItemNode m_itemNode;
		[SerializeField]
		private UnityEngine.UI.Text m_messageText;

		private bool m_isUseHome = false;
        
		void Start () 
		{
		}

		public void Open(Scramble.Game.Master.UserItemData data, Scramble.Game.Master.ItemMasterData masterData, Action closeCallBack, Action useCallBack = null, bool isUseHome = false)
		{
			m_isUseHome = isUseHome;
			m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));
			m_useButton.onClick.AddListener(() => StartCoroutine(OnUseItemApi(data, masterData, closeCallBack, useCallBack)));
			m_itemNode.Init(data);
			// The prefab message uses アイテム as a placeholder, which is replaced with the item's
			// name.
			m_messageText.text = m_messageText.text.Replace( "アイテム", masterData.name );
			Init();
		}

		public void Open(int stoneCount, int consumption, Action closeCallBack, Action useCallBack = null, bool isUseHome = false)
		{
			m_isUseHome = isUseHome;
			m_cancelButton.onClick.AddListener(() => OnClose(m_cancelButton.gameObject));
			m_useButton.onClick.AddListener(() => StartCoroutine(OnUseStoneApi(stoneCount, consumption, closeCallBack, useCallBack)));
			m_itemNode.Init();
			// With a consumption of 5, the placeholder becomes 皇石5個.
			m_messageText.text = m_messageText.text.Replace( "アイテム", "皇石" + consumption + "個");

			Init();
		}

		private System.Collections.IEnumerator OnUseItemApi(Scramble.Game.Master.UserItemData data, Scramble.Game.Master.ItemMasterData masterData, Action closeCallBack, Action useCallBack)
		{
			OnCloseCompleteCallback = () => 
			{
				// Shows the quantity held before use with a consumption of 1, so a count of 3 is
				// displayed as 3 going to 2.
				ScrambleDialogUtil.ShowDialog_UseItemResult(data.quantity, masterData.name, masterData.description, 1, useCallBack);
			};

            var pool = ServerDataPool.Instance;
			var arcanaData = pool.GetList(ServerDataPool.eDataType.ArcanaRecoveryData).GetAtIdx(0) as Scramble.Game.Master.ArcanaRecoveryData;
			Menu_NowLoading.Instance.Setup_Connecting();

			if(m_isUseHome) 
			{
				// Happens only when the dialog was opened with isUseHome.
				pool.Clear(ServerDataPool.eDataType.ArcanaRecoveryData);
			}
			yield return Apis.Api_UseItem(data.item_id);

			Menu_NowLoading.Instance.Deactive_Connecting(true);
			// The header reloads after the API call finishes, so it shows the new values.
			Menu_Header.Instance.Reload(true);

			if(closeCallBack != null) 
			{
				closeCallBack();
			}
			OnClose(m_useButton.gameObject);
		}

		private System.Collections.IEnumerator OnUseStoneApi(int stoneCount, int consumption, Action closeCallBack, Action useCallBack)
		{
			OnCloseCompleteCallback = () => 
			{
				// The stone balance passed in at Open is shown as the before value, and the after
				// value subtracts consumption.
				ScrambleDialogUtil.ShowDialog_UseItemResult(stoneCount, "皇石", "皇石" + consumption + "個でアルカナを全回復する",consumption, useCallBack);
			};

            var pool = ServerDataPool.Instance;
			var arcanaData = pool.GetList(ServerDataPool.eDataType.ArcanaRecoveryData).GetAtIdx(0) as Scramble.Game.Master.ArcanaRecoveryData;
			Menu_NowLoading.Instance.Setup_Connecting();    

			if(m_isUseHome) 
			{
				pool.Clear(ServerDataPool.eDataType.ArcanaRecoveryData);
			}
			yield return Apis.Api_RecoveryStamina();

			Menu_NowLoading.Instance.Deactive_Connecting(true);
			Menu_Header.Instance.Reload(true);

			if(closeCallBack != null) 
			{
				closeCallBack();
			}
			OnClose(m_useButton.gameObject);
		}
	}
}
