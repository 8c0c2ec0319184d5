/*
 * A MonoBehaviour with two inspector slots for the pause mission list: one object to show when
 * there are no missions, and one node prefab.
 */
using UnityEngine;

namespace Scramble.InGame.View
{
	/// <summary>
	/// ポーズ中のミッションリストを表示するためのコンポーネント
	/// </summary>
	public class PauseMissionList : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_noneObject;		// ミッションがないとき

		[SerializeField]
		private GameObject m_missionNodePrefab;	// ミッション表示
	}
}
