/*
 * Destroys its own game object once a per-frame countdown of two seconds runs out.
 */
using UnityEngine;
using Scramble.InGame.View;

namespace Scramble.InGame.Model
{
	public class ManaReturnExplosionView : MonoBehaviour
	{
		private float m_lifeTime = 2;

		void Start()
		{
		}

		void Update()
		{
			m_lifeTime -= Time.deltaTime;

			if (m_lifeTime <= 0)
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
