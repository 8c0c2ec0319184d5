/*
 * On start, builds a PolyRect2D from an equilateral triangle with side 2, then discards it.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Collision;
using UnityEngine;

public class TestMain : MonoBehaviour
{
  private void Start()
  {
    PolyRect2D polyRect2D = new PolyRect2D(new F32Vector2[3]
    {
      new F32Vector2(0.0f, 0.0f),
      new F32Vector2(2f, 0.0f),
      new F32Vector2(1f, Mathf.Sqrt(3f))
    });
  }

  private void Update()
  {
  }
}
