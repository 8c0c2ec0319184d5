/*
 * Runs an effect through two tween stages and then destroys it. Start sets up a one-second float
 * 50 units upward from the current local position. OnFinishFloat retargets the same position tween
 * to m_targetPos over 0.6 s, after the delay given to setDelay, and restarts every scale tween
 * with the same timing. OnFinishReturn destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIVAVO.Unity;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Model;
using Scramble.InGame.View;

namespace Scramble.InGame.View
{
	public class ManaReturnEffectView : MonoBehaviour
	{
		[SerializeField]
		private Vector3 m_targetPos;
		[SerializeField]
		private YTweenPosition m_returnTweenPos;
		[SerializeField]
		private List<YTweenScale> m_tweenScaleList;

		private float m_floatDuration = 1.0f;
		private float m_returnDuration = 0.6f;
		private Vector3 m_floatScal = new Vector3( 0, 50, 0 );
		private float m_moveDelay = 0.0f;

		void Start()
		{
			m_returnTweenPos.From = this.transform.localPosition;
			m_returnTweenPos.To = m_returnTweenPos.From + m_floatScal;
			m_returnTweenPos.duration = m_floatDuration;
			m_returnTweenPos.delay = 0.0f;
			m_returnTweenPos.ResetTween();
		}

		public void OnFinishFloat()
		{
			// Starts from the current position, so the return continues from wherever the float
			// ended.
			m_returnTweenPos.From = this.transform.localPosition;
			m_returnTweenPos.To = m_targetPos;
			m_returnTweenPos.duration = m_returnDuration;
			m_returnTweenPos.delay = m_moveDelay;
			m_returnTweenPos.ResetTween();

			foreach (var item in m_tweenScaleList)
			{
				item.duration = m_returnDuration;
				item.delay = m_moveDelay;
				item.ResetTween();
			}
		}

		public void OnFinishReturn()
		{
			GameObject.Destroy(this.gameObject);
		}

		/// <summary>
		/// Affects the return only if it is set before OnFinishFloat runs.
		/// </summary>
		public void setDelay(float delay)
		{
			m_moveDelay = delay;
		}
	}
}
