/*
 * Shows a single OK/Cancel dialog before leaving a replay. The caller calls Setup, polls isFinish,
 * then reads GetResult. The dialog is hidden rather than destroyed on close, so it is reused until
 * DestroyAllWindows.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.InGame.View
{	
	/// <summary>
	/// リプレイの終了確認をするView
	/// </summary>
	public class ReplayExitView
	{
		/// <summary>
		/// One bool backs both properties, so cancel is always the inverse of ok. A default value
		/// reads as cancel.
		/// </summary>
		public struct ResultData
		{
			public bool ok;
			public bool cancel { get{ return ! ok; } set{ ok = ! value; } }
		}
		private ResultData m_resultData;

		// プレハブパス
		private const string m_mainPrefab = "Ingame_option_replay";
		
		// 各ウィンドウ
		private ConfirmWindow			m_mainWindow;
		
		// リザルトデータ
		private bool					m_isFinish;


		public bool isFinish
		{
			get{ return m_isFinish; }
		}
		
		/// <summary>
		/// すべてのウィンドウをつくって消しておく
		/// </summary>
		public void CreateAllWindowsAndDeactive()
		{
			CreateMainWindow();
			DeactiveAllWindows();
		}
		
		
		/// <summary>
		/// すべてのウィンドウを消す
		/// </summary>
		public void DestroyAllWindows()
		{
			if ( m_mainWindow != null )
			{
				UnityEngine.GameObject.Destroy( m_mainWindow.gameObject );
				m_mainWindow = null;
			}
		}
		
		/// <summary>
		/// 表示
		/// </summary>
		public void Setup()
		{
			if ( m_mainWindow == null )
			{
				// 規定の値を入れておく
				CreateMainWindow();
			}
			
			m_isFinish = false;
			// A fresh ResultData has ok false, so the result reads as cancel until OK is pressed.
			m_resultData = new ResultData();
			
			m_mainWindow.gameObject.SetActive( true );
			m_mainWindow.ExecuteOpenAnime();
			
		}

		/// <summary>
		/// 結果を渡す
		/// </summary> 
		public ResultData GetResult()
		{
			return m_resultData;
		}
		
		
		//----------------------------------------------------------------
		// ここからが内部実装
		//----------------------------------------------------------------
		
		/// <summary>
		/// 生成
		/// </summary>
		private void CreateMainWindow()
		{
			m_mainWindow = CommonLib.UI.UGUILibrary.DialogManager.Instance.CreateDialog<ConfirmWindow> ( m_mainPrefab, false );
			m_mainWindow.OkButton.onClick.AddListener  (() => {
				// OK finishes at once, without the close animation.
				m_resultData.ok = true;
				ExecuteFinish();
			});
			m_mainWindow.CancelButton.onClick.AddListener  (() => {
				// Cancel plays the close animation. isFinish becomes true only when the completion
				// callback below runs ExecuteFinish.
				m_resultData.cancel = true;
				m_mainWindow.OnClose(null);
			});
			m_mainWindow.OnCompleteCloseCallback += () => { ExecuteFinish(); };
			m_mainWindow.isNotDestroyWhenCompleteClose = true;
		}
		
		/// <summary>
		/// 確認の結果OK、完了へ
		/// </summary>
		private void ExecuteFinish()
		{
			DeactiveAllWindows();
			// Callers should wait for this flag before reading GetResult.
			m_isFinish = true;
		}
		
		/// <summary>
		/// すべてのウィンドウを非表示に
		/// </summary>
		private void DeactiveAllWindows()
		{
			if ( m_mainWindow != null )
			{
				m_mainWindow.gameObject.SetActive( false );
			}
		}
	}
}
