/*
 * Provides float vector helpers: the 2D cross product and a full-turn angle between two Unity
 * Vector2 values.
 */
using UnityEngine;
using DG.Tweening;
namespace Scramble.InGame
{
	public class CalcVector {
		
        //外積を求める
        public static float CalcVector2Cross(Vector2 vec1, Vector2 vec2)
        {
            return vec1.x * vec2.y - vec1.y * vec2.x;
        }

		//ベクトル2からベクトル1へ向かうラジアン角度を求める
		public static float CalcVector2Angle(Vector2 vec1, Vector2 vec2)
		{
			float dot = Vector2.Dot(vec1, vec2);
			float buf = vec1.magnitude * vec2.magnitude;
			// A zero-length input returns 0.
			if (buf == 0f) { return 0f; }
			
			// The clamp keeps rounding from pushing the cosine outside the range Acos accepts.
			float cos = Mathf.Clamp(dot / buf, -1f, 1f);
			float rad = Mathf.Acos(cos);
			// A positive cross product turns the angle into 2π minus it; (1,0) and (0,1) give π/2
			// and then 3π/2.
			if (0f < CalcVector2Cross(vec1, vec2))
			{
				rad = (Mathf.PI * 2f) - rad;
			}
			return rad;
		}
	}
}
