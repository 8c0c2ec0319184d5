using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the game's component tweens on DOTween. A subclass starts its tween from From to To in
/// ResetTween (To to From in ReverseTween) and keeps it in m_Tw. The tween plays when the
/// component starts and whenever it is enabled again, and stops when it is disabled.
/// </summary>
public abstract class YTween : MonoBehaviour
{
    public enum LoopType
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>
    /// PlayFromID and YTweenGroup.TweenPlaySelect play only the tweens with the asked ID.
    /// </summary>
    public int ID;

    public LoopType LoopTypeEnum = LoopType.Once;
    public float Duration = 1f;
    public float Delay;
    // Straight from 0 to 1 until set otherwise.
    public AnimationCurve Curve = new AnimationCurve {
        keys = new [] {
            new Keyframe { time = 0f, value = 0f, outTangent = 1f },
            new Keyframe { time = 1f, value = 1f, inTangent = 1f },
        }
    };

    /// <summary>
    /// When set, each play on enable starts from the current value instead of From (StartNotFrom).
    /// </summary>
    public bool NotFrom;

    /// <summary>
    /// Fired when a Once tween reaches its end.
    /// </summary>
    public UnityEvent FinishEvent = new UnityEvent ();

    protected Tween m_Tw;

    Action m_FinishCallback;
    bool m_Started;

    public float duration {
        get { return Duration; }
        set { Duration = value; }
    }

    public float delay {
        get { return Delay; }
        set { Delay = value; }
    }

    /// <summary>
    /// True from a play until the tween ends or is stopped.
    /// </summary>
    public bool IsAnimate {
        get { return m_Tw.IsActive (); }
    }

    protected virtual void Start ()
    {
        m_Started = true;
        // A tween already started by a caller before Start is left running.
        if (m_Tw == null) {
            PlayOnEnable ();
        }
    }

    protected virtual void OnEnable ()
    {
        if (m_Started) {
            PlayOnEnable ();
        }
    }

    protected virtual void OnDisable ()
    {
        StopTween ();
    }

    void PlayOnEnable ()
    {
        if (NotFrom) {
            StartNotFrom ();
        }
        ResetTween ();
    }

    /// <summary>
    /// Plays From to To from the start; the subclass creates the tween after this.
    /// </summary>
    public virtual void ResetTween ()
    {
        StopTween ();
    }

    /// <summary>
    /// Plays To to From; the subclass creates the tween after this.
    /// </summary>
    public virtual void ReverseTween ()
    {
        StopTween ();
    }

    /// <summary>
    /// Stops the tween where it is.
    /// </summary>
    public void StopTween ()
    {
        m_Tw.Kill ();
        m_Tw = null;
        m_FinishCallback = null;
    }

    /// <summary>
    /// Plays this tween if its ID is id; callback runs once when it finishes.
    /// </summary>
    public bool PlayFromID (int id, Action callback)
    {
        if (ID != id) {
            return false;
        }
        ResetTween ();
        m_FinishCallback = callback;
        return true;
    }

    /// <summary>
    /// Takes the current value as From.
    /// </summary>
    protected virtual void StartNotFrom ()
    {
    }

    protected void FinishEventAct ()
    {
        m_Tw = null;
        var callback = m_FinishCallback;
        m_FinishCallback = null;
        FinishEvent.Invoke ();
        if (callback != null) {
            callback ();
        }
    }
}
