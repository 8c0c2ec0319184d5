/*
 * Offers to use a recovery item when the player has no arcana. NO only closes the dialog. YES
 * shows the connecting indicator, waits for the item API, and reads the user's items from
 * ServerDataPool. It then sets a close callback that opens the recovery item dialog with those
 * items and useCallBack, and closes this dialog. An optional openCallBack replaces the
 * open-complete callback only when it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>アルカナ所持無しダイアログ</summary>
	public class Dialog_NotArcana : DialogBase
	{
		/// <summary>ＮＯ</summary>
		[SerializeField] private Button m_noButton;

		/// <summary>ＹＥＳ</summary>
		[SerializeField] private Button m_yesButton;

		/// <summary>単体アルカナのマスターID</summary>
		[SerializeField] private int m_OneArcanaNumber = 1001;

		/// <summary>全回復アルカナのマスターID</summary>
		[SerializeField] private int m_AllArcanaNumber = 1004;

		void Start()
		{
		}

		/// <summary>
		/// useCallBack is not invoked here; it is only passed on to the recovery item dialog.
		/// </summary>
		public void Open(Action useCallBack, Action openCallBack = null)
		{
			// ＮＯボタンイベント登録
			m_noButton.onClick.AddListener(() =>
			 {
				 // ＮＯを呼び出して、自身を消す
				 OnClose(m_noButton.gameObject);
			 });
			// ＹＥＳボタンイベント登録
			m_yesButton.onClick.AddListener(() =>
			 {
				 // アイテム情報API取得用のコルーチンを呼び出す
				 StartCoroutine(GetItemsApi(useCallBack));
			 });
			// オープン後の呼び出し処理を登録
			if (openCallBack != null) { OnCompleteOpenCallback = openCallBack; }

			// オープン処理開始
			Init();
		}

		/// <summary>アイテム情報API取得</summary>
		private IEnumerator GetItemsApi(Action useCallBack)
		{
			// 更新中表示のダイアログ処理を追加
			Menu_NowLoading.Instance.Setup_Connecting();

			// ServerAccessterを呼び出して、アイテム情報を取ってくる
			yield return Apis.Api_GetItem();

			// 更新中表示のダイアログを閉じる
			Menu_NowLoading.Instance.Deactive_Connecting(true);

			// プールからアイテム情報を取ってくる
			UserItemData[] itemList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();

			// クローズした後に呼び出される処理
			OnCloseCompleteCallback = () =>
			{
				// アイテム使用ダイアログを開く
				ScrambleDialogUtil.ShowDialog_ArcanaRecoveryItems(itemList, useCallBack);
			};

			// このダイアログを閉じる
			OnClose(m_yesButton.gameObject);
		}
	}
}
