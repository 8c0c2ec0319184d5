/*
 * Fades the alpha channel of UI Image and Text components. SetTarget collects the Image and Text
 * found on each given object into two lists, and the base class drives SetValue with a curve value
 * that is mapped between from and to. Only alpha is written, so each target keeps its own RGB.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Common.Animation
{
  public class MenuParts_CurveAnimationAlpha : MenuParts_CurveAnimationBase
  {
    public float from = 0f;

    public float to = 1f;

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
      // New lists are made on every call, so targets are replaced rather than added to. An object
      // with neither component is skipped, and an object with both goes into both lists.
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
      // This is an unclamped lerp. With from 0 and to 1, a nowValue of 0.25 gives alpha 0.25. A
      // curve that returns more than 1 pushes alpha past the to value.
      float value = from + (to - from) * nowValue;

      foreach (var a in m_targetList)
      {
        var col = a.color;

        col.a = value;
        a.color = col;
      }

      foreach (var a in m_targetTextList)
      {
        var col = a.color;

        col.a = value;
        a.color = col;
      }
    }
  }
}
