/*
 * Scales objects between from and to: SetTarget keeps the Transform of each given object,
 * replacing the earlier list, and SetValue sets every stored localScale to the interpolated
 * vector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Common.Animation
{
  public class MenuParts_CurveAnimationScale : MenuParts_CurveAnimationBase
  {
    public Vector3 from = new Vector3(0, 0, 0);

    public Vector3 to = new Vector3(1, 1, 1);

    [HideInInspector]
    public List<Transform> m_targetList = new List<Transform>();

    public override void Init(bool isSetValue = true)
    {
      base.Init(isSetValue);
    }

    public override void SetTarget(List<GameObject> targetList)
    {
      base.SetTarget(targetList);
      m_targetList = new List<Transform>();

      foreach (var obj in targetList)
      {
        m_targetList.Add(obj.transform);
      }
    }

    public override void SetTarget(GameObject target)
    {
      base.SetTarget(target);
      m_targetList = new List<Transform>();
      m_targetList.Add(target.transform);
    }

    protected override void SetValue(float nowValue)
    {
      // This is an unclamped lerp. With the defaults, nowValue 0.5 gives (0.5, 0.5, 0.5), and a
      // curve peak of 1.2 overshoots to 1.2.
      Vector3 value = from + (to - from) * nowValue;

      foreach (var targetObj in m_targetList)
      {
        targetObj.transform.localScale = value;
      }
    }
  }
}
