using UnityEngine;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// Tutorial deck settings.
	/// チュートリアルデッキ設定
	/// </summary>
	public class TutorialDeckSettings : ScriptableObject {
		/// <summary>
		/// The single preset deck this asset holds for a tutorial battle.
		/// </summary>
		public TutorialDeckSetting m_deckData;
	}
}
