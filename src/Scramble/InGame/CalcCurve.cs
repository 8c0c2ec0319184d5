/*
 * Evaluates quadratic Bézier and cubic Hermite curves in FFloat32 for a parameter t, for both 2D
 * vectors and single scalar values. Any t outside the range 0 to 1 returns a zero or default
 * result instead of clamping.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
namespace Scramble.InGame
{
	///ベジェ曲線
	public class CalcCurve {
		public CalcCurve()
		{
		}
		
		//0 <= t <= 1
		public static F32Vector2 GetBezierCurvePoint(F32Vector2 p1, F32Vector2 p2, F32Vector2 p3, FFloat32 t)
		{		
			// An out-of-range t returns the zero vector, not the nearest end point; at t = 0.5 the
			// weights are 0.25, 0.5 and 0.25.
			if ( (t < 0) || (1 < t))
			{
				return F32Vector2.kZero;
			}
			FFloat32 x = (1 - t) * (1 - t) * p1.x + 2 * (1 - t) * t * p2.x + t * t * p3.x;
			FFloat32 y = (1 - t) * (1 - t) * p1.y + 2 * (1 - t) * t * p2.y + t * t * p3.y;
			return new F32Vector2(x , y);
		}
		
		//0 <= t <=1
		public static FFloat32 GetBezierCurvePoint(FFloat32 p1, FFloat32 p2, FFloat32 p3, FFloat32 t)
		{		
			// Same quadratic Bézier as above, applied to a single value.
			if ( (t < 0) || (1 < t))
			{
				return FFloat32.kZero;
			}
			FFloat32 x = (1 - t) * (1 - t) * p1 + 2 * (1 - t) * t * p2 + t * t * p3;
			return x;
		}
		
		
		public static F32Vector2 GetHermiteCurvePoint(F32Vector2 p1 , F32Vector2 v1 , F32Vector2 p2 , F32Vector2 v2 , FFloat32 t)
		{
			F32Vector2[] point = {p1 , v1 , p2 , v2};    
			if ( (t < 0) || (1 < t))
			{
				return F32Vector2.kZero;
			}			
			// calcT holds t³, t² and t; tracing the formula gives p1 at t = 0 and p2 at t = 1,
			// with v1 and v2 acting as the tangents at each end.
			FFloat32[] calcT = {t*t*t , t*t , t};			
			FFloat32 [] pX = {point[0].x , point[1].x , point[2].x , point[3].x};			
			FFloat32 [] pY = {point[0].y , point[1].y , point[2].y , point[3].y};	
			
			FFloat32 x = (2*pX[0]+pX[1]-2*pX[2]+pX[3])*calcT[0]+(-3*pX[0]-2*pX[1]+3*pX[2]-pX[3])*calcT[1]+pX[1]*calcT[2]+pX[0];
			FFloat32 y = (2*pY[0]+pY[1]-2*pY[2]+pY[3])*calcT[0]+(-3*pY[0]-2*pY[1]+3*pY[2]-pY[3])*calcT[1]+pY[1]*calcT[2]+pY[0];
			return new F32Vector2(x , y);
		}		
		public static FFloat32 GetHermiteCurvePointY(FFloat32 p1 , FFloat32 v1 , FFloat32 p2 , FFloat32 v2 , FFloat32 t)
		{
			FFloat32[] point = {p1 , v1 , p2 , v2};    
			if ( (t < 0) || (1 < t))
			{
				// An out-of-range t returns the FFloat32 default value.
				return default(FFloat32);
			}			
			FFloat32[] calcT = {t*t*t , t*t , t};			
			FFloat32 [] pY = {point[0] , point[1] , point[2] , point[3]};						
			FFloat32 y = (2*pY[0]+pY[1]-2*pY[2]+pY[3])*calcT[0]+(-3*pY[0]-2*pY[1]+3*pY[2]-pY[3])*calcT[1]+pY[1]*calcT[2]+pY[0];
			return y;
		}		
	}
}
