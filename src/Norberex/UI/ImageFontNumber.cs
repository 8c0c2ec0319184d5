/*
 * Shows an integer as a row of Images, one per character, with sprites taken from an ImageFont.
 * Assigning Number hides every Image, then fills them from the least significant digit upward. It
 * then activates the object and moves it to a position chosen by how many characters were written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Norberex.UI
{
	/// <summary>
	/// Imageを使った数字表記
	/// </summary>
	[Serializable]
	public class ImageFontNumber : MonoBehaviour
	{
		#region Private Field

		[SerializeField]
		private ImageFont				m_imageFontSetting;		//!<文字画像設定
		[SerializeField]
		private List<Image>				m_numberImageList;		//!<数字列
		[SerializeField]
		private List<Vector2>			m_localPositionList;	//!<桁数によるローカル座標のリスト
		private int						m_number;				//!<表示数字

		#endregion

		#region Public Field

		public int Number
		{
			get
			{
				return m_number;
			}
			set
			{
				this.SetNumber(value);
			}
		}

		/// <summary>
		/// 各桁のオブジェクトリストを取得
		/// </summary>
		public List<GameObject> NumberObjectList
		{
			// A new list is built on every read, in the same order as the images.
			get
			{
				List<GameObject> numberObjectList = new List<GameObject>();
				foreach( Image numberImage in m_numberImageList )
				{
					numberObjectList.Add( numberImage.gameObject );
				}
				return numberObjectList;
			}
		}

		#endregion

		#region Private Method

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="number"></param>
		private void SetNumber(int number)
		{
			m_number = number;

			//数字の文字列
			string text = m_number.ToString();

			//表示クリア
			foreach (Image numberImage in m_numberImageList)
			{
				//数字Image
				//display set
				numberImage.enabled = false;
			}

			//表示部分
			int index = 0;
			// For example, 305 gives the text "305". Image 0 receives '5', image 1 receives '0'
			// and image 2 receives '3', and index ends at 2. For a negative value, the minus sign
			// is the last character and is looked up like a digit.
			for (int charIndex = 0; charIndex < text.Length; charIndex++)
			{
				//表示可能枚数を超えている場合は抜ける
				if(m_numberImageList.Count <= charIndex)
				{
					// When there are more characters than Images, the most significant ones are
					// dropped. With three Images, 12345 shows 345.
					break;
				}

				//一桁ずつの数値
				string numText = text[ text.Length - charIndex-1 ].ToString();

				//スプライト取得
				Sprite sprite = m_imageFontSetting.GetSprite(numText);

				//数字Image
				Image numberImage = m_numberImageList[charIndex];
				// If ImageFont has no entry for the character, the sprite is null but the Image is
				// still enabled.
				numberImage.sprite = sprite;

				//display set
				numberImage.enabled = true;

				// int.ToString never returns an empty string, so after the loop index equals the
				// number of shown characters minus one.
				index = charIndex;
			}

			//表示ON
			gameObject.SetActive( true );

			//座標調整
			if(m_localPositionList.Count > 0)
			{
				//桁数
				int arrayIndex = (index < m_localPositionList.Count) ? index : m_localPositionList.Count - 1;
				// For example, with three shown digits (index 2) and two stored positions,
				// arrayIndex is clamped to 1.
				transform.localPosition = m_localPositionList[ arrayIndex ];
			}
		}

		#endregion
	}
}
