/*
 * Runs the bulk download while showing its progress, then picks the dialog that follows. Open
 * routes both the stop button and the back button to one stop handler, and the download coroutine
 * starts only after the opening animation completes. Update reads the shared DownloadPattern
 * counters every frame until the download is flagged finished. Each exit path sets
 * OnCloseCompleteCallback before calling OnClose, so the next dialog appears only after this one
 * has closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib;

namespace Scramble.Game.Common.Menu
{
	/// <summary>一括ダウンロード(ダウンロード中)</summary>
	public class Dialog_BulkDownLoad : DialogBase
	{
		/// <summary>中止するボタン</summary>
		[SerializeField] private Button m_interruptionButton;

		/// <summary>進捗テキスト</summary>
		[SerializeField] private Text m_advanceText;

		/// <summary>ダウンロード容量ゲージ</summary>
		[SerializeField] private Slider m_downloadGauge;

		/// <summary>ステータスゲージ</summary>
		[SerializeField] private UGUIGuage m_statusGuage;

		/// <summary>ダウンロードが完了したかどうか</summary>
		private bool isDownLoadFinish = false;

		/// <summary>実行中のダウンロードコルーチン</summary>
		private Coroutine m_downloadCoroutine;

		void Start()
		{
		}

		public void Open()
		{
			// 閉じるボタンイベント登録
			m_interruptionButton.onClick.AddListener(OnTapInterruptionButton);
			// バックボタンイベント登録
			BackEventOptionBase.onTapBack.AddListener(OnTapInterruptionButton);
			// オープン演出後に呼び出される処理を登録
			OnCompleteOpenCallback = () =>
			{
				// ダウンロード開始
				m_downloadCoroutine = StartCoroutine(AllDownload());
			};
			// オープン処理開始
			Init();
		}

		/// <summary>一括ダウンロード</summary>
		private IEnumerator AllDownload()
		{
			// Cleared by the error callback, so the code after the yield can tell a failed or
			// empty download from a completed one.
			bool isDownLoad = true;

			yield return DownloadPattern.AllDownloadFromMenu(
				_includeNotBundleData: true,
				m_errorCallBack: (message) =>
				{
					// エラーが発生した場合はリトライダイアログを表示
					// ダウンロードするファイルが無い場合は、ダウンロードするファイルが無い旨を伝える
					if (message == "Error")
					{
						this.OnCloseCompleteCallback = () =>
						{
							ScrambleDialogUtil.ShowDialog_BulkDownLoadError();
						};
					}
					else if (message == "NotDownLoadFile")
					{
						this.OnCloseCompleteCallback = () =>
						{
							// 一括ダウンロードできるものがないmessage
							ScrambleDialogUtil.ShowCommonDialog_Simple("一括ダウンロード", "ダウンロードするファイルがありません", "閉じる", null);
						};
					}

					// Any message other than the two checked above sets no follow-up dialog, but
					// the dialog still closes.
					isDownLoad = false;

					// 閉じるボタンを呼び出して、自身を消す
					OnClose(m_interruptionButton.gameObject);
				});

			// Without this check a failed download would also set the finished flag and replace
			// the error follow-up with the success dialog.
			if (!isDownLoad)
			{
				yield break;
			}

			// ダウンロードが完了したフラグを立てる
			isDownLoadFinish = true;

			// クローズ後に一括ダウンロードの報酬ダイアログを表示する
			OnCloseCompleteCallback = () =>
			{
				ScrambleDialogUtil.ShowDialog_BulkDownLoadSuccess();
			};

			// ダイアログを閉じる
			OnClose(m_interruptionButton.gameObject);
		}


		/// <summary>
		/// Skipped while the maximum is zero, which keeps the division in SetParameterText from
		/// dividing by zero; e.g. 30 of 120 loaded gives rate 0.25, shown as 25％/100％, and Lerp
		/// caps any rate above 1 at 100.
		/// </summary>
		private void Update() 
		{
			// ダウンロード完了と最大値がプラスかどうか
			if (!isDownLoadFinish && DownloadPattern.m_maxLoad != 0)
			{
				// 進捗率をセットする
				SetParameterText();
			}
		}

		/// <summary>パラメータ系のセット</summary>
		private void SetParameterText()
		{
			// 進捗を計算する
			float rate = (float)DownloadPattern.m_nowLoad / (float)DownloadPattern.m_maxLoad;

			// 進捗をセットする
			m_advanceText.text = (int)Mathf.Lerp(0f, 100f, rate) + "％" + "/100％";

			// ゲージをセットする
			m_statusGuage.ForceSetGuageValue(DownloadPattern.m_nowLoad, 0, DownloadPattern.m_maxLoad);
		}

		/// <summary>中止ボタンが押された時</summary>
		private void OnTapInterruptionButton()
		{
			// ダウンロードコルーチンを止める
			if (m_downloadCoroutine != null)
			{
				// Stopping the coroutine first keeps it from later replacing the stop message with
				// its own close callback.
				this.StopCoroutine(m_downloadCoroutine);
			}

			// クローズ後にコールバック処理を登録
			OnCloseCompleteCallback = () =>
			{
				// 中止したメッセージ
				ScrambleDialogUtil.ShowCommonDialog_Simple("一括ダウンロード", "ダウンロードを中止しました", "ＯＫ", null);
			};

			// 閉じるボタンを呼び出して、自身を消す
			OnClose(m_interruptionButton.gameObject);
		}
	}
}
