/*
 * Each time the component is enabled, it copies the local positions of whichever of the from and
 * to transforms are assigned into the tween's start and end points.
 */
using UnityEngine;

public class HelperYTweenPositionExt : MonoBehaviour
{
  public YTweenPositionExt targetYTween;
  public Transform fromObject;
  public Transform toObject;

  private void OnEnable()
  {
    if (this.targetYTween != null)
    {
      if (this.fromObject != null)
        this.targetYTween.SetPositionFrom(this.fromObject.localPosition);
      if (this.toObject != null)
        this.targetYTween.SetPositionTo(this.toObject.localPosition);
    }
  }
}
