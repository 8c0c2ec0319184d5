using System;
using UnityEngine;

/// <summary>
/// Plays together the YTweens on this object and its children that share an ID.
/// </summary>
public class YTweenGroup : MonoBehaviour
{
    YTween[] m_Tweens;

    /// <summary>
    /// Collected once on first use.
    /// </summary>
    YTween[] Tweens {
        get {
            if (m_Tweens == null) {
                m_Tweens = GetComponentsInChildren<YTween> (true);
            }
            return m_Tweens;
        }
    }

    public void SetDelay (float delay)
    {
        foreach (var tween in Tweens) {
            tween.delay = delay;
        }
    }

    /// <summary>
    /// Plays every tween whose ID is id; callback runs once when all of them have finished.
    /// Returns false when no tween has that ID.
    /// </summary>
    public bool TweenPlaySelect (int id, Action callback = null)
    {
        int left = 0;
        foreach (var tween in Tweens) {
            if (tween.ID == id) {
                left++;
            }
        }
        if (left == 0) {
            return false;
        }
        foreach (var tween in Tweens) {
            tween.PlayFromID (id, () => {
                if (--left == 0 && callback != null) {
                    callback ();
                }
            });
        }
        return true;
    }

    public void TweenStop ()
    {
        foreach (var tween in Tweens) {
            tween.StopTween ();
        }
    }
}
