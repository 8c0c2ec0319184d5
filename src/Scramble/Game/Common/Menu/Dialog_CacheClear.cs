/*
 * Confirms clearing the resource cache: NO only closes the dialog, while YES closes it and then
 * switches to the CacheClear scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.InGame;

namespace Scramble.Game.Common.Menu
{
	/// <summary>リソースキャッシュクリア</summary>
	public class Dialog_CacheClear : DialogBase
	{
		/// <summary>ＮＯボタン</summary>
		[SerializeField] private Button m_noButton;

		/// <summary>ＹＥＳボタン</summary>
		[SerializeField] private Button m_yesButton;

		private void Start()
		{
		}

		public void Open()
		{
			// ＮＯボタンイベント登録
			m_noButton.onClick.AddListener(() =>
			{
				OnClose(m_noButton.gameObject);
			});
			// ＹＥＳボタンイベント登録
			m_yesButton.onClick.AddListener(OnCacheClear);
			// オープン処理開始
			Init();
		}

		/// <summary>キャッシュクリアー</summary>
		private void OnCacheClear()
		{
			// The scene change waits in the close-complete callback so it happens only after the
			// dialog has finished closing.
			OnCloseCompleteCallback = () =>
			{
				Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("CacheClear");
			};

			OnClose(m_yesButton.gameObject);
		}
	}
}
