/*
 * Plays the result animation for a coliseum battle win. Setup stores three callbacks and starts a
 * coroutine that waits one second, then sets the animator's "Result" flag. Three private handlers
 * forward to the stored callbacks. For any code other than Win, Setup returns before storing
 * callbacks or starting anything, so the handlers would find null delegates.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Scramble.Game.SortieReady.Top
{
    public class ColiseumBattleSoriteReadyAnimator : MonoBehaviour
	{
		public void Setup(ColiseumBattleSortieReadyTop.eWinCode winCode, Action winCountUpCB, Action rewardCountUpCB, Action changeRewardCB)
		{
			if (winCode != ColiseumBattleSortieReadyTop.eWinCode.Win)
			{
				return;
			}
			this.m_winCountUpCB = winCountUpCB;
			this.m_rewardCountUpCB = rewardCountUpCB;
			this.m_changeRewardCB = changeRewardCB;
			base.StartCoroutine(this.PlayAnim());
		}

		private IEnumerator PlayAnim()
		{
			yield return new WaitForSeconds(1f);
			this.m_animator.SetBool("Result", true);
			yield break;
		}

		private void OnWinCountUp()
		{
			this.m_winCountUpCB();
		}

		private void OnRewardCountUp()
		{
			this.m_rewardCountUpCB();
		}

		private void OnChangeReward()
		{
			this.m_changeRewardCB();
		}

		[SerializeField]
		private Animator m_animator;

		private Action m_winCountUpCB;

		private Action m_rewardCountUpCB;

		private Action m_changeRewardCB;
	}
}
