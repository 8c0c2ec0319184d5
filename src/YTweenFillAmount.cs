/*
 * Animates an Image's fillAmount with DOTween: ResetTween plays m_from to m_to, and ReverseTween
 * plays m_to to m_from, each after its base method. Awake caches the Image and relays the
 * inherited FinishEvent to onComplete, so onComplete listeners fire when a Once tween finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class YTweenFillAmount : YTween
{    
	Image m_target;

    /// <summary>
    /// Range limits only inspector edits; the from and to properties store any value without
    /// clamping.
    /// </summary>
    [SerializeField][Range(0f, 1f)] float m_from;
    [SerializeField][Range(0f, 1f)] float m_to;

    public UnityEvent onComplete = new UnityEvent();

    public float from
    {
        get { return m_from; }
        set { m_from = value; }
    }

    public float to
    {
        get { return m_to; }
        set { m_to = value; }
    }
    
    /// <summary>
    /// Affects only tweens started afterwards, since PlayTween reads Curve when it builds each
    /// tween.
    /// </summary>
    public void SetAnimationCurve(AnimationCurve curve)
    {
        this.Curve = curve;
    }

    // Use this for initialization
    void Awake()
	{
		m_target = gameObject.GetComponent<Image>();
        FinishEvent.AddListener(delegate { onComplete.Invoke(); });
	}
    
    public override void ResetTween()
    {
        base.ResetTween();
        PlayTween(m_from, m_to);
    }
    
    public override void ReverseTween()
    {
        base.ReverseTween();
        PlayTween(m_to, m_from);
    }
    
    void PlayTween(float _from, float _to)
    {
        // Looks the Image up again if it has not been cached yet.
        if (m_target == null)
        {
            m_target = gameObject.GetComponent<Image>();
        }

        if (m_target != null)
        {
            m_target.fillAmount = _from;

            switch (LoopTypeEnum)
            {
                case LoopType.Once:
                    m_Tw = DOTween.To(() => m_target.fillAmount, x => m_target.fillAmount = x, _to, Duration)
                                        .SetDelay(Delay)
                                        .SetEase(Curve)
                                        .OnComplete(FinishEventAct);
                    break;
                case LoopType.Loop:
                    m_Tw = DOTween.To(() => m_target.fillAmount, x => m_target.fillAmount = x, _to, Duration)
                                        .SetDelay(Delay)
                                        .SetLoops(-1, DG.Tweening.LoopType.Restart)
                                        .SetEase(Curve);
                    break;
                // Yoyo with -1 loops runs to _to, back to _from, and repeats without end, so no
                // completion callback is attached.
                case LoopType.PingPong:
                    m_Tw = DOTween.To(() => m_target.fillAmount, x => m_target.fillAmount = x, _to, Duration)
                                       .SetDelay(Delay)
                                       .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
                                       .SetEase(Curve);
                    break;
            }
        }
    }

    /// <summary>
    /// Records the current fill as the start value, so a later ResetTween begins from where the
    /// image already is, for example 0.25.
    /// </summary>
    protected override void StartNotFrom()
    {
        if (m_target == null)
        {
            m_target = gameObject.GetComponent<Image>();
        }

        if (m_target != null)
        {
            m_from = m_target.fillAmount;
        }
    }
}
