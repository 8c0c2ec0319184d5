/*
 * Animates a CanvasGroup's alpha with DOTween between From and To, forward through ResetTween or
 * backward through ReverseTween. Both paths run the base method first, then PlayTween, which finds
 * the CanvasGroup on first use and builds a tween whose looping follows the inherited
 * LoopTypeEnum.
 */
using DG.Tweening;
using UnityEngine;

public class YTweenCanvasGroupAlpha : YTween
{
    protected CanvasGroup OutPut;

    public float From;
    public float To;

    public override void ResetTween()
    {
        base.ResetTween();
        PlayTween(From, To);
    }

    public override void ReverseTween()
    {
        base.ReverseTween();
        PlayTween(To, From);
    }

    /// <summary>
    /// Alpha is set to the start value before the tween is built, so the Delay period already shows
    /// that value; with no CanvasGroup nothing happens. Only the Once case attaches FinishEventAct,
    /// because a loop count of -1 repeats forever and never completes.
    /// </summary>
    void PlayTween(float from, float to)
    {
        if(OutPut == null)
        {
            OutPut = gameObject.GetComponent<CanvasGroup>();
        }

        if(OutPut != null)
        {
            OutPut.alpha = from;

            switch(LoopTypeEnum)
            {
                case LoopType.Once:
                    m_Tw = DOTween.To(() => OutPut.alpha, x => OutPut.alpha = x, to, Duration)
                                        .SetDelay(Delay)
                                        .SetEase(Curve)
                                        .OnComplete(FinishEventAct);
                    break;
                case LoopType.Loop:
                    m_Tw = DOTween.To(() => OutPut.alpha, x => OutPut.alpha = x, to, Duration)
                                        .SetDelay(Delay)
                                        .SetLoops(-1, DG.Tweening.LoopType.Restart)
                                        .SetEase(Curve);
                    break;
                case LoopType.PingPong:
                    m_Tw = DOTween.To(() => OutPut.alpha, x => OutPut.alpha = x, to, Duration)
                                       .SetDelay(Delay)
                                       .SetLoops(-1, DG.Tweening.LoopType.Yoyo)
                                       .SetEase(Curve);
                    break;
            }

        }
    }

    /// <summary>
    /// Uses the group's current alpha as From, so a group at 0.4 when this runs fades from 0.4 on
    /// the next ResetTween.
    /// </summary>
    protected override void StartNotFrom()
    {
        if(OutPut == null)
        {
            OutPut = gameObject.GetComponent<CanvasGroup>();
        }

        if(OutPut != null)
        {
            From = OutPut.alpha;
        }
    }
}
