/*
 * Plays a chapter unlock: the particles switch on, and 0.2 seconds later the lock image is hidden.
 * Callers yield on the coroutine to wait for the whole sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.World.ChapterSelect
{
	/// <summary>
	/// ロックを操作するためのクラス
	/// </summary>
	public class MenuParts_ChapterLock : MonoBehaviour
	{
		[SerializeField]
		private ScrambleImage m_lockImage = null;
		[SerializeField]
		private GameObject m_perticleObj = null;

		public IEnumerator PlayReleaseAnim()
		{
			//パーティクル出力
			m_perticleObj.SetActive(true);

			//少し待つ
			yield return new WaitForSeconds(0.2f);

			//NOT表示にする
			m_lockImage.enabled = false;
		}
	}
}
