/*
 * Keeps one scene instance reachable through Instance and starts it hidden. A duplicate reports an
 * error and does not replace it.
 */
using UnityEngine;


namespace Scramble.Game.World.Common
{
	public class WorldMask : MonoBehaviour
	{
		private static WorldMask m_instance;

		private bool m_isForceActive;

		public static WorldMask Instance
		{
			get
			{
				return m_instance;
			}
		}

		private void Awake()
		{
			if ( m_instance != null ) {
				SingletonError.MultipleError( this ,true);	
				return;
			}
			m_instance = this;

			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			if( m_instance == this ){
				m_instance = null;
			}
		}

		public void SetActive(bool isActive)
		{
			// While forced on through ForseSetActive, ordinary calls are ignored until
			// ForseSetActive is called with false.
			if(m_isForceActive) return;

			gameObject.SetActive(isActive);
		}

		public void ForseSetActive(bool isActive)
		{
			m_isForceActive = isActive;
			gameObject.SetActive(isActive);
		}
	}
}
