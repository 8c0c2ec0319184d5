using UnityEngine;
using UnityEngine.UI;

namespace Norberex.BaseSystem.DebugDisp
{
	/// <summary>
	/// 簡易的なインプットフィールド
	/// プリセットしたやつ使ってもいいかなとは思ったけど、しくみよーわからんかったから作ってしまった
	/// ・・・便利だなぁ。部品にしとこ。
	/// </summary>
	public class InputForm : MonoBehaviour
	{
		/// <summary>
		/// ラベル, インプットするやつ
		/// </summary>
		[SerializeField]
		private Text m_label;
		[SerializeField]
		private InputField m_field;

		[SerializeField]
		private string m_labelString;

		private void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
			// An empty serialized string keeps the Text's current label and copies it back.
			// Otherwise the serialized string overwrites the label.
			if (string.IsNullOrEmpty(m_labelString))
			{
				m_labelString = m_label.text;
			}
			else
			{
				m_label.text = m_labelString;
			}

			// The field starts empty on every Start.
			m_field.text = string.Empty;
		}

		/// <summary>
		/// テキスト
		/// </summary>
		public string inputText
		{
			get
			{
				return m_field.text;
			}
		}

		/// <summary>
		/// テキストをクリアする
		/// </summary>
		public void ClearText()
		{
			m_field.text = string.Empty;
		}
	}
}
