/*
 * Writes the local and rival scores as plain decimal text into two inspector-assigned labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
	/// <summary>
	/// プレイヤー情報を表示するView
	/// </summary>
	public class PlayerScoreView : MonoBehaviour
	{
		[SerializeField]
		private Text m_myScoreText;		// テキストスコア表示
		[SerializeField]
		private Text m_rivalScoreText;	// テキストスコア表示
		
		/// <summary>
		/// プレイヤー情報を表示させる
		/// </summary>
		public void SetMyScore(int score)
		{
			this.m_myScoreText.text = score.ToString(); // スコア表示
		}

		/// <summary>
		/// No formatting is applied, so 1200 shows as "1200" and negative scores keep their minus
		/// sign.
		/// </summary>
		public void SetRivalScore(int score)
		{
			this.m_rivalScoreText.text = score.ToString(); // スコア表示
		}
	}
}
