/*
 * Holds the three stamp images for one character and tracks whether the window is open. SetupStamp
 * loads three sprites by ID, and OpenWindow and CloseWindow toggle the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Model;
using Norberex.BaseSystem.AB;

namespace Scramble.InGame.View
{	
	/// <summary>
	/// スタンプビュー
	/// </summary>
	public class StampWindow : MonoBehaviour
	{
		[SerializeField]
		private Image m_image01;
		[SerializeField]
		private Image m_image02;
		[SerializeField]
		private Image m_image03;
		/// <summary>
		/// Tracked separately from the active state, so IsOpened reflects only OpenWindow and
		/// CloseWindow calls, not activation by other code.
		/// </summary>
		private bool m_windowOpened;

		//------------------------------------
		// 外部から叩かれるメソッド
		//------------------------------------
		
		/// <summary>
		/// スタンプをセットアップ
		/// </summary>
		public void SetupStamp( string lordAssetId )
		{
			// For an ID "abc", this loads "singleassets/loadicon_abc_01", "_02" and "_03".
			string assetPath = "singleassets/loadicon_" + lordAssetId;
			var sprite01 = AssetManager.Instance.GetAssetSprite(assetPath + "_01");
			this.m_image01.sprite = sprite01;

			var sprite02 = AssetManager.Instance.GetAssetSprite(assetPath + "_02");
			this.m_image02.sprite = sprite02;

			var sprite03 = AssetManager.Instance.GetAssetSprite(assetPath + "_03");
			this.m_image03.sprite = sprite03;
		}

		/// <summary>
		/// ウィンドウを表示する
		/// </summary>
		public void OpenWindow()
		{
			this.m_windowOpened = true;
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// ウィンドウを閉じる
		/// </summary>
		public void CloseWindow()
		{
			this.gameObject.SetActive(false);
			this.m_windowOpened = false;
		}

		/// <summary>
		/// ウィンドウが開いているか
		/// </summary>
		public bool IsOpened()
		{
			return this.m_windowOpened;
		}
	}
}
