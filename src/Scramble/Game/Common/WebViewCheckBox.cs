using UnityEngine;
using UnityEngine.UI;


namespace Scramble.Game.Common
{
	/// <summary>
	/// WebViewチェックボックス
	/// WebViewの最初に表示される同意確認画面で使用
	/// </summary>
	public class WebViewCheckBox : MonoBehaviour
	{
		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField] private Button m_button = null;

		/// <summary>
		/// ボタンのチェックマーク
		/// </summary>
		[SerializeField] private Image m_checkMark = null;

		/// <summary>
		/// ボタン_OFF時に使用するテクスチャ
		/// </summary>
		[SerializeField] private Sprite m_checkOffSprite = null;

		/// <summary>
		/// ボタン_ON時に使用するテクスチャ
		/// </summary>
		[SerializeField] private Sprite m_checkOnSprite = null;

		/// <summary>
		/// イベントを追加したかどうか
		/// </summary>
		private bool m_addedEvent = false;

		/// <summary>
		/// チェックボックスの状態 trueでチェック済
		/// </summary>
		public bool isChecked { get; private set; }

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			if (false == m_addedEvent)
			{
				// The flag keeps repeated Setup calls from stacking listeners, which would toggle
				// several times per click and cancel each other out.
				m_button.onClick.AddListener(this.OnClickButton);
				m_addedEvent = true;
			}

			// 表示を戻す
			this.isChecked = false;
			// Every Setup starts unchecked, so the consent must be ticked again each time the
			// screen is shown.
			m_checkMark.sprite = m_checkOffSprite;
		}


		/// <summary>
		/// ボタンをクリックしたときの処理
		/// </summary>
		private void OnClickButton()
		{
			isChecked = !isChecked;
			m_checkMark.sprite = isChecked ? m_checkOnSprite : m_checkOffSprite;
		}
	}
}
