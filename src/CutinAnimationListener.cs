/*
 * Relays an Animator state's entry or exit, chosen per state by m_timing, to the CutinHandle on
 * the same GameObject, whose OnAnimFinish ends the current cut-in phase.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// アニメーション終了ビヘイビア
/// </summary>
public class CutinAnimationListener : StateMachineBehaviour
{
	enum DispatchTiming
	{
		OnEnter,
		OnExit,
	}

	/// <summary>
	/// 通知タイミング
	/// delegateに値を渡すため、OnStateEnter等の引数値が使用できないので、
	/// ここでイベントをコントロール
	/// </summary>
	[SerializeField] private DispatchTiming m_timing;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		if( DispatchTiming.OnEnter == m_timing )
		{
			Dispatch(animator);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);

		if( DispatchTiming.OnExit == m_timing )
		{
			Dispatch(animator);
		}
	}

	private void Dispatch(Animator animator)
	{
		// GetComponent searches only the Animator's own GameObject, so if there is no CutinHandle
		// there the event is dropped silently.
		var c = animator.GetComponent<CutinHandle>();
		if (null == c)
		{
			return;
		}
		c.OnAnimFinish();
	}
}
