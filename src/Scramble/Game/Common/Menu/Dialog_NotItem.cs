/*
 * Tells the player an item is not owned and offers to open the item shop. Open writes the item's
 * name into the message and keeps closeCallBack. YES fetches shop information, then reads the shop
 * items and gacha passports from ServerDataPool.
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
	/// <summary>所持無し</summary>
	public class Dialog_NotItem : DialogBase
	{
		/// <summary>ＮＯボタン</summary>
		[SerializeField] private Button m_noButton;

		/// <summary>ＹＥＳボタン</summary>
		[SerializeField] private Button m_yesButton;

		/// <summary>メッセージテキスト</summary>
		[SerializeField] private Text m_messageText;

		/// <summary>閉じる前の呼び出し処理</summary>
		private Action m_closeCallBack;

		void Start()
		{
		}

		public void Open(ItemMasterData masterData, Action closeCallBack)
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
				// アイテムショップ情報取得用のコルーチンを呼び出す
				StartCoroutine(GetItemShopApi());
			});

			// Replaces every "アイテム名" placeholder in the current text with the master data's name.
			m_messageText.text = m_messageText.text.Replace("アイテム名", masterData.name);
			m_closeCallBack = closeCallBack;

			// オープン処理開始
			Init();
		}

		/// <summary>アイテムショップ情報API取得</summary>
		private IEnumerator GetItemShopApi()
		{
			// 更新中表示のダイアログ処理を追加
			Menu_NowLoading.Instance.Setup_Connecting();

			// ServerAccessterを呼び出して、アイテムショップ情報を取ってくる
			yield return Apis.Api_GetShopInformation();

			// 更新中表示のダイアログを閉じる
			Menu_NowLoading.Instance.Deactive_Connecting(true);

			// プールからアイテムデータ情報を取ってくる
			ShopItemData[] itemDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopItemData).GetDataAll<ShopItemData>();

			// プールからアイテムパスポートデータ情報を取ってくる
			ShopGachaPassportData[] passDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPassData).GetDataAll<ShopGachaPassportData>();


			// closeCallBack runs right away, before the dialog closes, and only on the YES path;
			// NO never calls it. The shop dialog is queued only when shop items came back, so a
			// null or empty list just closes the dialog.
			if (m_closeCallBack != null)
				m_closeCallBack();

			// アイテムデータ情報がある場合
			if (itemDataList != null && itemDataList.Length != 0)
				OnCloseCompleteCallback = () =>
				{
					// アイテムショップダイアログを起動
					ScrambleDialogUtil.ShowDialog_ItemShop(itemDataList, passDataList);
				};

			// このダイアログを閉じる
			OnClose(m_yesButton.gameObject);
		}
	}
}
