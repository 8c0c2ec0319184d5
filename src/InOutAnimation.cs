using UnityEngine;

/// <summary>
/// Animator制御
/// 最初に Open を再生する前提
/// </summary>
public class InOutAnimation : MonoBehaviour
{
	private const string ANIM_NAME_OPEN = "Open";
	private	const string ANIM_NAME_CLOSE = "Close";

	[SerializeField]
	private	Animator	m_anim = null;

	/// <summary>
	/// 再生中か
	/// </summary>
	public bool IsPlaying()
	{
        if (m_anim == null)
		{
			return false;
		}
		// An inactive object's Animator does not advance, so it is treated as not playing.
		if (!this.gameObject.GetActive())
		{
			return false;
		}
		// Reports playing until layer 0's current state has reached its end once. A looping state
		// counts as stopped after its first pass.
		return m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
	}

	/// <summary>
	/// Open
	/// </summary>
	public void Open()
	{
		if (m_anim == null)
		{
			return;
		}

		m_anim.Play(ANIM_NAME_OPEN, 0);
	}

	/// <summary>
	/// OpenのAnimClip再生をSkipして表示を完了しておく
	/// </summary>
	public void SkipOpen()
	{
		// Normalized time 1 jumps straight to the end of Open.
		m_anim.Play(ANIM_NAME_OPEN, 0, 1.0f);
	}

	/// <summary>
	/// OpenのTriggerを有効にする
	/// </summary>
	public void SetOpenTrigger()
	{
		m_anim.SetTrigger(ANIM_NAME_OPEN);
	}

	/// <summary>
	/// OpenのTriggerを無効にする
	/// </summary>
	public void ResetOpenTrigger()
	{
		m_anim.ResetTrigger(ANIM_NAME_OPEN);
	}

	/// <summary>
	/// Close
	/// </summary>
	public void Close()
	{
		if (m_anim == null)
		{
			return;
		}

		m_anim.Play(ANIM_NAME_CLOSE, 0);
	}

	/// <summary>
	/// CloseのTriggerを有効にする
	/// </summary>
	public void SetCloseTrigger()
	{
		m_anim.SetTrigger(ANIM_NAME_CLOSE);
	}

	/// <summary>
	/// CloseのTriggerを無効にする
	/// </summary>
	public void ResetCloseTrigger()
	{
		m_anim.ResetTrigger(ANIM_NAME_CLOSE);
	}

	private void Awake()
	{
		// 未設定なら
		if(m_anim == null)
		{
			// コンポーネントを取得
			m_anim = this.GetComponent<Animator>();
		}
	}
}
