/*
 * Groups tweens into an in set and an out set and switches between them, resetting and enabling
 * one set while disabling the other. Awake starts the in set, or only disables it when
 * m_inAnimationByStart is false.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class YTweenInOutAnimation : MonoBehaviour {
  [SerializeField]
  List<YTween> m_inAnimationList;

  [SerializeField]
  List<YTween> m_outAnimationList;
  
  [SerializeField] 
  bool m_inAnimationByStart = true;

  // Use this for initialization
  void Awake() {
    SetInAnimationEnabled(m_inAnimationByStart);
  }

  public void PlayInAnimation() {
    SetOutAnimationEnabled(false);
    SetInAnimationEnabled(true);
  }

  public void PlayOutAnimation() {
    SetInAnimationEnabled(false);
    SetOutAnimationEnabled(true);
  }

  public bool IsPlaying() {
    foreach( var obj in m_inAnimationList ) {
      if( IsPlayingOne( obj ) ) return true;
    }

    foreach( var obj in m_outAnimationList ) {
      if( IsPlayingOne( obj ) ) return true;
    }

    return false;
  }

  /// <summary>
  /// Each tween is reset before it is enabled; disabling skips the reset.
  /// </summary>
  void SetInAnimationEnabled(bool isEnabled) {    
    foreach ( var anim in m_inAnimationList ) {
      if ( isEnabled ) {
        anim.ResetTween();
      }

      anim.enabled = isEnabled;
    }
  }

  void SetOutAnimationEnabled(bool isEnabled) {
    foreach ( var anim in m_outAnimationList ) {
      if ( isEnabled ) {
        anim.ResetTween();
      }

      anim.enabled = isEnabled;
    }
  }

  /// <summary>
  /// A tween counts as playing only when its own object is active, the component is enabled and
  /// IsAnimate is set; empty lists make IsPlaying return false.
  /// </summary>
  bool IsPlayingOne(YTween target) {
    return target.gameObject.activeSelf && target.enabled && target.IsAnimate;
  }
}
