/*
 * Animates a transform's local scale with DOTween: ResetTween plays From to To and ReverseTween
 * plays To to From, each after the base call, storing the tween in m_Tw. StartNotFrom copies the
 * current scale into From.
 */
using UnityEngine;
using DG.Tweening;

public class YTweenScale : YTween
{
    [SerializeField]
    private Transform __Trans;
    public Transform Trans {
        get {
            // Falls back to this object's own transform when none is assigned.
            if (__Trans == null) {
                __Trans = transform;
            }

            return __Trans;
        }
    }

    public Vector3 From;
    public Vector3 To;

    public override void ResetTween ()
    {
        base.ResetTween ();
        PlayTween (From, To);
    }

    public override void ReverseTween ()
    {
        base.ReverseTween ();
        PlayTween (To, From);
    }

    void PlayTween (Vector3 fromScale, Vector3 toScale)
    {
        // Snaps to the start scale before the tween, so it shows during Delay.
        Trans.localScale = fromScale;

        switch (LoopTypeEnum) {
        case LoopType.Once:
            // Only Once registers FinishEventAct; the loop modes pass -1, meaning endless loops.
            m_Tw = Trans.DOScale (toScale, duration)
                .SetDelay (Delay)
                .SetEase (Curve)
                .OnComplete (FinishEventAct);
            break;
        case LoopType.Loop:
            m_Tw = Trans.DOScale (toScale, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Restart)
                .SetEase (Curve);
            break;
        case LoopType.PingPong:
            m_Tw = Trans.DOScale (toScale, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Yoyo)
                .SetEase (Curve);
            break;
        }
    }

    protected override void StartNotFrom ()
    {
        From = Trans.localScale;
    }
}
