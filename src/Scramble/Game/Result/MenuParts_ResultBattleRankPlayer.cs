/*
 * Fills one row of the score panel with a name, a point total and a user icon;
 * MenuParts_ResultBattleRank calls Setup once for the player and once for the enemy.
 */
namespace Scramble.Game.Result {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	///-----------------------------------------------------
	/// @brief	表彰式の中身
	///-----------------------------------------------------
	public class MenuParts_ResultBattleRankPlayer : MonoBehaviour
	{
		// ==================================================================================================================================
		// 公開メソッド
		// ==================================================================================================================================
		/// ---------------------------------------------------------
		/// セットアップ
		/// ---------------------------------------------------------
		public void Setup( string name, int point, int iconID )
		{
			m_nameText.text = name;
			// The point is shown as a plain integer, for example 12345, with no grouping.
			m_pointText.text = point.ToString();

			m_icon.Setup( iconID );
		}

		// ==================================================================================================================================
		// インスペクタ
		// ==================================================================================================================================
		[SerializeField] Text			m_nameText;
		[SerializeField] Text			m_pointText;

		[SerializeField] UserIcon		m_icon;
	}
}
