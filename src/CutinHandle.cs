/*
 * Plays a cut-in of UI Images driven by an Animator in phases. Setup assigns sprites. DoEnter,
 * DoTrigger and DoExit each set an Animator trigger, record the phase and store one callback.
 * OnAnimFinish, called from CutinAnimationListener, closes that phase and runs the callback.
 * Starting a phase before the last one finishes replaces its pending callback.
 */
using UnityEngine;
using UnityEngine.UI;



public class CutinHandle : MonoBehaviour
{
	public delegate void CallbackFunction ();

	private enum State
	{
		NONE,
		ENTER,		//入場演出
		IDLE,		// 待ち状態
		TRIGGER,	// 個別のトリガー起動
		EXIT,		// 退場演出
		END			// トリガー切る
	};

	[SerializeField] protected Image	m_bg;
	[SerializeField] protected Image	m_mask;
	[SerializeField] protected Image[]	m_chara;
	[SerializeField] protected Image	m_frame;
	[SerializeField] protected Animator	m_anim;

	private CutinHandle.CallbackFunction m_onFinish;

	private State m_state;

	public void Setup( Sprite bg, Sprite mask, Sprite[] chara, Sprite frame )
	{
		m_state = State.NONE;

		SetSprite( m_bg, bg );
		SetSprite( m_mask, mask );
		SetSprite( m_frame, frame );

		if( m_chara == null )
		{
			return;
		}

		// The counter i is shared with the hiding loop below. With three slots and two sprites,
		// slots 0 and 1 get sprites and are shown, and the loop starts at 2 and hides slot 2. With
		// no sprites, every slot is hidden. Sprites beyond the slot count are ignored.
		int i = 0;
		if( chara != null )
		{
			for( i = 0; i < chara.Length; i++ )
			{
				if( i < m_chara.Length )
				{	
					SetSprite( m_chara[ i ], chara[ i ] );
					if( null != m_chara[ i ] )
					{
						m_chara[ i ].gameObject.SetActive( true );
					}
				}
				else
				{
					break;
				}
			}
		}

		for( ; i < m_chara.Length; i++ )
		{
			if( null != m_chara[ i ] )
			{
				m_chara[ i ].gameObject.SetActive( false );
			}
		}
	}

	protected void SetSprite( Image target, Sprite sprite )
	{
		// A missing sprite leaves the Image's current sprite in place rather than clearing it.
		if( !sprite )
		{
			return;
		}

		if( null == target)
		{
			return;
		}

		target.sprite = sprite;
	}

	/// <summary>
	/// 入場
	/// </summary>
	public virtual void DoEnter( CutinHandle.CallbackFunction onFinishEnter )
	{
		m_state = State.ENTER;

		m_anim.SetTrigger( "play" );

		m_onFinish = onFinishEnter;
	}

	protected void FinishEnter()
	{
		m_state = State.IDLE;

		if( null != m_onFinish )
		{
			// The field is cleared before the call so the callback can start the next phase and
			// store its own callback without it being wiped.
			CutinHandle.CallbackFunction onFinish = m_onFinish;
			m_onFinish = null;
			onFinish.Invoke();
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public virtual void DoTrigger( string triggerName, CutinHandle.CallbackFunction onFinishTrigger )
	{
		m_state = State.TRIGGER;

		m_anim.SetTrigger( triggerName );

		m_onFinish = onFinishTrigger;
	}

	protected void FinishTrigger()
	{
		m_state = State.IDLE;

		if( null != m_onFinish )
		{
			CutinHandle.CallbackFunction onFinish = m_onFinish;
			m_onFinish = null;
			onFinish.Invoke();
		}
	}

	/// <summary>
	/// 退場
	/// </summary>
	public virtual void DoExit( CutinHandle.CallbackFunction onFinishExit )
	{
		m_state = State.EXIT;

		m_anim.SetTrigger( "out" );

		m_onFinish = onFinishExit;
	}

	protected void FinishExit()
	{
		m_state = State.END;

		if( null != m_onFinish )
		{
			m_onFinish.Invoke();
			m_onFinish = null;
		}
	}

	protected void Update()
	{
		// Gameviewが非アクティブになったら最初のフレームだけの描画になってしまうので毎フレーム再描画する
		ForceDraw();
	}

	public virtual void OnAnimFinish()
	{
		// NONE, IDLE and END fall through, so animator events outside a running phase do nothing.
		switch( m_state )
		{
			case State.ENTER:
				FinishEnter();
				break;

			case State.TRIGGER:
				FinishTrigger();
				break;

			case State.EXIT:
				FinishExit();
				break;
		}
	}

	private void ForceDraw()
	{
		if (null != m_bg)
		{
			m_bg.SetAllDirty();
		}
		if (null != m_frame)
		{
			m_frame.SetAllDirty();
		}
		if (null != m_mask)
		{
			m_mask.SetAllDirty();
		}
		if (null != m_chara)
		{
			foreach (Image item in m_chara)
			{
				if (null != item)
				{
					item.SetAllDirty();
				}
			}	
		}
	}
}
