/*
 * Tweens the full color, alpha included, of UI Image and Text components. SetTarget replaces two
 * lists with the Image and Text components found on the given objects, skipping objects that have
 * neither. SetValue, driven by the base class's curve, writes one interpolated color to every
 * target, so any earlier tint is overwritten.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common.Animation
{
  public class MenuParts_CurveAnimationColor : MenuParts_CurveAnimationBase
  {
    public Color from = new Color(0, 0, 0, 0);

    public Color to = new Color(1, 1, 1, 1);

    [HideInInspector]
    public List<Image> m_targetList = new List<Image>();

    [HideInInspector]
    public List<Text> m_targetTextList = new List<Text>();

    public override void Init(bool isSetValue = true)
    {
      base.Init(isSetValue);
    }

    public override void SetTarget(List<GameObject> targetList)
    {
      base.SetTarget(targetList);
      m_targetList = new List<Image>();
      m_targetTextList = new List<Text>();

      foreach (var obj in targetList)
      {
        var image = obj.GetComponent<Image>();
        if (image != null)
        {
          m_targetList.Add(image);
        }

        var text = obj.GetComponent<Text>();
        if (text != null)
        {
          m_targetTextList.Add(text);
        }
      }
    }

    public override void SetTarget(GameObject target)
    {
      base.SetTarget(target);
      m_targetList = new List<Image>();
      m_targetTextList = new List<Text>();

      var image = target.GetComponent<Image>();
      if (image != null)
      {
        m_targetList.Add(image);
      }

      var text = target.GetComponent<Text>();
      if (text != null)
      {
        m_targetTextList.Add(text);
      }
    }

    protected override void SetValue(float nowValue)
    {
      // This is an unclamped componentwise lerp. With the defaults, nowValue 0.5 gives (0.5, 0.5,
      // 0.5, 0.5), and curve values outside 0..1 go past from or to.
      Color value = from + (to - from) * nowValue;

      foreach (var targetObj in m_targetList)
      {
        targetObj.color = value;
      }

      foreach (var a in m_targetTextList)
      {
        a.color = value;
      }
    }
  }
}
