/*
 * Turns the local euler angles between From and To the same way the position tween moves. A play
 * stops the running tween, sets the start angles at once and stores the new tween in m_Tw. Only a
 * Once tween reports its end through FinishEventAct.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Turns the local rotation from the euler angles From to To.
/// </summary>
public class YTweenRotation : YTween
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

    /// <summary>
    /// Puts the rotation back at From.
    /// </summary>
    public void ResetValue ()
    {
        // This only sets the angles, so a tween that is still running writes over them on its next
        // step.
        transform.localEulerAngles = From;
    }

    void PlayTween (Vector3 fromRot, Vector3 toRot)
    {
        transform.localEulerAngles = fromRot;

        switch (LoopTypeEnum) {
        case LoopType.Once:
            m_Tw = transform.DOLocalRotate (toRot, duration)
                .SetDelay (Delay)
                .SetEase (Curve)
                .OnComplete (FinishEventAct);
            break;
        case LoopType.Loop:
            m_Tw = transform.DOLocalRotate (toRot, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Restart)
                .SetEase (Curve);
            break;
        case LoopType.PingPong:
            m_Tw = transform.DOLocalRotate (toRot, duration)
                .SetDelay (Delay)
                .SetLoops (-1, DG.Tweening.LoopType.Yoyo)
                .SetEase (Curve);
            break;
        }
    }

    protected override void StartNotFrom ()
    {
        // Unity reads angles back in 0..360, so an angle set as -90 is stored here as 270.
        From = transform.localEulerAngles;
    }
}
