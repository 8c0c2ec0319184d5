/*
 * Moves the local position between From and To on top of YTween's play and finish handling.
 * ResetTween and ReverseTween stop the running tween through the base call. PlayTween then snaps
 * to the start value and stores in m_Tw the tween that LoopTypeEnum picks.
 */
using UnityEngine;
using DG.Tweening;

public class YTweenPosition : YTween
{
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

    void PlayTween (Vector3 fromPos, Vector3 toPos)
    {
        // Snaps to fromPos first so every play starts from its own start value.
        transform.localPosition = fromPos;

        switch (LoopTypeEnum) {
        case LoopType.Once:
            // The snap above happens at once, so during Delay the object waits at fromPos.
            m_Tw = transform.DOLocalMove (toPos, duration)
                .SetDelay (Delay)
                .SetEase (Curve)
                .OnComplete (FinishEventAct);
            break;
        case LoopType.Loop:
            // Looping tweens never end, so neither FinishEvent nor a PlayFromID callback fires for
            // them.
            m_Tw = transform.DOLocalMove (toPos, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Restart)
                .SetEase (Curve);
            break;
        case LoopType.PingPong:
            m_Tw = transform.DOLocalMove (toPos, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Yoyo)
                .SetEase (Curve);
            break;
        }
    }

    protected override void StartNotFrom ()
    {
        From = transform.localPosition;
    }
}
