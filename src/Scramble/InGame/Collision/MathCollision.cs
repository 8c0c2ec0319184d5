/*
 * Static fixed-point geometry for 2D collision. IsHit reads the two shapes' kinds and routes the
 * pair to a circle, axis-aligned rectangle or polygon test, swapping arguments so each pair test
 * gets its own parameter order. The polygon tests combine edge-against-edge crossing from
 * IsHitSegments with a containment check through the polygon's own point test. The
 * rectangle–polygon case rebuilds the rectangle as a four-corner PolyRect2D and dispatches again.
 * The other helpers compute segment, segment–circle and circle–circle intersection points, nearest
 * and farthest points, and a shape's boundary point in a direction, found by casting a ray through
 * GetIntersectionPoint.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using System.Linq;

namespace Scramble.InGame.Collision
{
	public class MathCollision
	{
		/// <summary>
		/// Outcome of the segment–circle GetIntersectionPoints: which end lies inside when only one
		/// crossing falls on the segment, both ends inside, no contact, a single touching point, or
		/// two crossings.
		/// </summary>
		public enum CircleIntersectionResult
		{
			ContainsAll,
			ContainsStart,
			ContainsEnd,
			OutOfCircle,
			Tangency,
			HasIntersect,
		}

		/// <summary>
		/// The nine regions around a rectangle, ordered so that LeftTop plus a column offset of 0,
		/// 3 or 6 (left, middle, right) plus a row offset of 0, 1 or 2 (above, level, below) lands
		/// on the matching member; IsHitCircleRect depends on this order.
		/// </summary>
		private enum Relationship
		{
			LeftTop,
			Left,
			LeftBottom,
			Top,
			Center,
			Bottom,
			RightTop,
			Right,
			RightBottom,
		}

		public MathCollision() {
		}
				
		/// <summary>
		/// 判定あたり
		/// </summary>
		/// <returns>The has.</returns>
		/// <param name="targetA">Target a.</param>
		/// <param name="targetB">Target b.</param>
		public static bool IsHit(Area2DInterface targetA, Area2DInterface targetB) {

			// The first shape's kind is read by GetInterfaceType for circles and by interface
			// checks otherwise; a pair that matches no branch returns false rather than throwing.
			CollisionInterfaceType typeA = targetA.GetInterfaceType();
			CollisionInterfaceType typeB = targetB.GetInterfaceType();

			if (typeA == CollisionInterfaceType.CIRCLE) {
				if (typeB == CollisionInterfaceType.CIRCLE) {
					return IsHitCircleCircle((Circle2DInterface)targetA, (Circle2DInterface)targetB);
				} else if (typeB == CollisionInterfaceType.RECT) {
					return IsHitCircleRect((Circle2DInterface)targetA, (Rect2DInterface)targetB);
				} else if (targetB is PolyRect2DInterface) {
					return IsHitPolyCircle((PolyRect2DInterface) targetB, (Circle2DInterface) targetA);
				}
			} else if (targetA is Rect2DInterface) {
				if (targetB is Circle2DInterface) {
					return IsHitCircleRect(targetB as Circle2DInterface, targetA as Rect2DInterface);
				} else if (targetB is Rect2DInterface) {
					return IsHitRectRect(targetA as Rect2DInterface, targetB as Rect2DInterface);
				} else if (targetB is PolyRect2DInterface) {
					return IsHitPolyRect(targetB as PolyRect2DInterface, targetA as Rect2DInterface);
				}
			} else if (targetA is PolyRect2DInterface) {
				if (targetB is Circle2DInterface) {
					return IsHitPolyCircle(targetA as PolyRect2DInterface, targetB as Circle2DInterface);
				} else if (targetB is Rect2DInterface) {
					return IsHitPolyRect(targetA as PolyRect2DInterface, targetB as Rect2DInterface);
				} else if (targetB is PolyRect2DInterface) {
					return IsHitPolyPoly(targetA as PolyRect2DInterface, targetB as PolyRect2DInterface);					
				}
			}

			return false;
		}

		/// <summary>
		/// Mathfs the circle circle has.
		/// </summary>
		/// <returns><c>true</c>, if circle circle has was hit, <c>false</c> otherwise.</returns>
		/// <param name="targetA">Target a.</param>
		/// <param name="targetB">Target b.</param>
		public static bool IsHitCircleCircle(Circle2DInterface targetA, Circle2DInterface targetB) {
			//距離
			FFloat32 x = targetA.center.x - targetB.center.x;
			FFloat32 y = targetA.center.y - targetB.center.y;
			// Comparing the squared distance with the squared radius sum avoids a square root, and
			// touching counts as a hit: centres (0,0) and (3,4) with radii 2 and 3 give 25 <= 25.
			FFloat32 r = targetA.radius + targetB.radius;

			return (((x * x) + (y * y)) <= (r * r));
		}

		/// <summary>
		/// Mathfs the rect rect has.
		/// </summary>
		/// <returns><c>true</c>, if rect rect has was hit, <c>false</c> otherwise.</returns>
		/// <param name="targetA">Target a.</param>
		/// <param name="targetB">Target b.</param>
		public static bool IsHitRectRect(Rect2DInterface targetA, Rect2DInterface targetB) {
			// The centres must differ by at most half the summed widths and heights; widths 4 and
			// 2 give w = 3, so centres exactly 3 apart on x still count as a hit.
			FFloat32 w = (targetA.width + targetB.width) / 2;
			FFloat32 h = (targetA.height + targetB.height) / 2;
			FFloat32 cx = targetA.center.x - targetB.center.x;
			FFloat32 cy = targetA.center.y - targetB.center.y;

			return  (-w <= cx && cx <= w &&
				    -h <= cy && cy <= h);
		}

		/// <summary>
		/// Mathfs the circle rect has.
		/// </summary>
		/// <returns><c>true</c>, if circle rect has was hit, <c>false</c> otherwise.</returns>
		/// <param name="targetCircle">Target circle.</param>
		/// <param name="targetRect">Target rect.</param>
		public static bool IsHitCircleRect(Circle2DInterface targetCircle, Rect2DInterface targetRect) {
			// 矩形の右上と左下の座標を求める
			FFloat32 left = targetRect.center.x - (targetRect.width / 2);
			FFloat32 right = targetRect.center.x + (targetRect.width / 2);
			FFloat32 upper = targetRect.center.y + (targetRect.height / 2);
			FFloat32 lower = targetRect.center.y - (targetRect.height / 2);
			// 円の中心座標が矩形の左右上下どの領域にあるかを判定する。
			Relationship relationship = Relationship.LeftTop;
			// Example: a rectangle centred at (0,0) with width 4 and height 2 has left -2, right
			// 2, upper 1, lower -1; a circle centred at (3,0) adds 6, then 1, giving Right, and
			// hits if 3 - 2 <= radius.
			if (targetCircle.center.x < left) {
				relationship += 0;
			} else if (targetCircle.center.x > right) {
				relationship += 6;
			} else {
				relationship += 3;
			}
			if (targetCircle.center.y > upper) {
				relationship += 0;
			} else if (targetCircle.center.y < lower) {
				relationship += 2;
			} else {
				relationship += 1;
			}
			// 判定
			switch (relationship) {
			// A centre within the rectangle hits whatever the radius. Edge regions compare the gap
			// to the nearest side, and corner regions use the circle's own point test on that
			// corner.
			case Relationship.Center: return true;
			case Relationship.Left: return (left - targetCircle.center.x <= targetCircle.radius);
			case Relationship.Right: return (targetCircle.center.x - right <= targetCircle.radius);
			case Relationship.Top: return (targetCircle.center.y - upper <= targetCircle.radius);
			case Relationship.Bottom: return (lower - targetCircle.center.y <= targetCircle.radius);
			case Relationship.LeftTop: return targetCircle.IsHit(new F32Vector2(left, upper));
			case Relationship.LeftBottom: return targetCircle.IsHit(new F32Vector2(left, lower));
			case Relationship.RightTop: return targetCircle.IsHit(new F32Vector2(right, upper));
			case Relationship.RightBottom: return targetCircle.IsHit(new F32Vector2(right, lower));
			}
			return false;
		}

		/// <summary>
		/// Every edge of A, including the closing edge from the last vertex to the first, is
		/// checked against every edge of B, so the cost is the product of the vertex counts;
		/// parallel edges never count as crossing in IsHitSegments.
		/// </summary>
		public static bool IsHitPolyPoly(PolyRect2DInterface targetPolyRectA, PolyRect2DInterface targetPolyRectB) {
			for (int ia=0; ia<targetPolyRectA.points.Length; ia++) {
				int ib = ia + 1;
				if (ib == targetPolyRectA.points.Length) {
					ib = 0;
				}
				F32Vector2 aStart = targetPolyRectA.points[ia];
				F32Vector2 aEnd = targetPolyRectA.points[ib];
				F32Vector2 aVector = aEnd - aStart;

				for (int ja=0; ja<targetPolyRectB.points.Length; ja++) {
					int jb = ja + 1;
					if (jb == targetPolyRectB.points.Length) {
						jb = 0;
					}
					F32Vector2 bStart = targetPolyRectB.points[ja];
					F32Vector2 bEnd = targetPolyRectB.points[jb];
					F32Vector2 bVector = bEnd - bStart;

					if (IsHitSegments(aStart, aVector, bStart, bVector)) {
						return true;
					}
				}
			}

			// 全部交差判定なしの場合、A側の最初の頂点がB側内部もしくは
			// B側の最初の頂点がA側内部にあるかを判定（ソース側に片方が内部に他方はすべて外にあるケースがある
			if (targetPolyRectA.IsHit(targetPolyRectB.points[0])) {
				return true;
			}
			if (targetPolyRectB.IsHit(targetPolyRectA.points[0])) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// The rectangle is rebuilt as its four corners and the pair goes back through IsHit, so
		/// the polygon tests, containment check included, decide the result.
		/// </summary>
		public static bool IsHitPolyRect(PolyRect2DInterface targetPolyRect, Rect2DInterface targetRect) {
			// 座標取得
			PolyRect2D rect = new PolyRect2D(targetRect);

			// 内包しているかを判定（多角形の内部に完全に入っているケースがあるので
			return IsHit(targetPolyRect, rect);
		}

		/// <summary>
		/// The circle hits if its centre is within radius of any edge; failing that, the centre
		/// must lie inside the polygon, which covers a small circle wholly inside.
		/// </summary>
		public static bool IsHitPolyCircle(PolyRect2DInterface targetPolyRect, Circle2DInterface targetCircle) {
			for (int ia=0; ia<targetPolyRect.points.Length; ia++) {
				int ib = ia + 1;
				if (ib == targetPolyRect.points.Length) {
					ib = 0;
				}
				F32Vector2 aStart = targetPolyRect.points[ia];
				F32Vector2 aEnd = targetPolyRect.points[ib];
				F32Vector2 aVector = aEnd - aStart;

				F32Vector2 c1_vector = targetCircle.center - aStart;
				F32Vector2 c2_vector = targetCircle.center - aEnd; 

				// The product is at most zero exactly when the centre projects onto the segment
				// between its ends, so the distance to the line is the distance to the segment;
				// otherwise the nearer end is closest, so both ends are tested.
				if (F32Vector2.Dot(aVector, c1_vector) * F32Vector2.Dot(c2_vector, aVector) <= 0) {
					// 円の中心から直線に下した垂線の長さを求める
					F32Vector2 c = targetCircle.center;
					FFloat32 a = aVector.y;
					FFloat32 b = -aVector.x; 
					FFloat32 d = -aVector.y * aStart.x + aVector.x * aStart.y;
					// The line a·x + b·y + d = 0 passes through aStart. Example: edge (0,0) to
					// (4,0) and centre (2,1) give a = 0, b = -4, d = 0, so -4 / 4 = -1, made
					// positive to 1, which hits a radius of 1.
					FFloat32 b_length = ((a * c.x) + (b * c.y) + d) / Math.Sqrt(a * a + b * b);
					if (b_length < 0) {
						b_length *= -1;
					}
					if (b_length <= targetCircle.radius) {
						return true;
					}
				} else {
					// 辺の両端との距離を比較
					if ((c1_vector.x * c1_vector.x + c1_vector.y * c1_vector.y) <= targetCircle.radius * targetCircle.radius ||
						(c2_vector.x * c2_vector.x + c2_vector.y * c2_vector.y) <= targetCircle.radius * targetCircle.radius) {
						return true;
					}
				}
			}

			// いい感じに内部に入っていることの判定(多角形に対して小さな円を当てた場合等
			if (targetPolyRect.IsHit(targetCircle.center)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// 指定方向ベクトルの正面に targetPoint が存在しているかをチェックする
		/// </summary>
		/// <returns><c>true</c>, if foward was contained, <c>false</c> otherwise.</returns>
		/// <param name="fowardDirection">Foward direction.</param>
		/// <param name="targetPoint">Target point.</param>
		public static bool ContainsFoward(F32Vector2 point, F32Vector2 fowardDirection, F32Vector2 targetPoint) {
			// Normalising keeps only the offset's direction; the dot product is positive only when
			// the target lies less than 90 degrees off the direction, so points level with or
			// behind point give false.
			return F32Vector2.Dot(fowardDirection, (targetPoint - point).Normalize()) > FFloat32.kZero;
		}

		/// <summary>
		/// pointから一番近いtargetsを位置ベクトルを返す
		/// </summary>
		/// <returns>The nearest.</returns>
		/// <param name="point">Point.</param>
		/// <param name="targets">Targets.</param>
		public static F32Vector2 GetNearest(F32Vector2 point, F32Vector2[] targets) {
			// 登録なし
			if (targets.Length <= 0) {
				// An empty array gives the zero vector, which callers cannot tell apart from a
				// target at the origin; a null array throws on Length.
				return F32Vector2.kZero;
			}

			// 先頭を初期値とする
			FFloat32 length = F32Vector2.SqrDistance(targets[0], point);
			F32Vector2 nearestTarget = targets[0];

			foreach (var target in targets) {
				FFloat32 sqrDistance = F32Vector2.SqrDistance(target, point);
				// Squared distances keep the ordering without a square root; the strict comparison
				// keeps the earliest target on ties.
				if (sqrDistance < length) {
					length = sqrDistance;
					nearestTarget = target;
				}
			}

			return nearestTarget;
		}
		/// <summary>
		/// pointから一番遠いtargetsを位置ベクトルを返す
		/// </summary>
		/// <returns>The farthest.</returns>
		/// <param name="point">Point.</param>
		/// <param name="targets">Targets.</param>
		public static F32Vector2 Getfarthest(F32Vector2 point, F32Vector2[] targets) {
			// 登録なし
			if (targets.Length <= 0) {
				return F32Vector2.kZero;
			}
			
			// 先頭を初期値とする
			FFloat32 length = F32Vector2.SqrDistance(targets[0], point);
			F32Vector2 farthestTarget = targets[0];
			
			foreach (var target in targets) {
				FFloat32 sqrDistance = F32Vector2.SqrDistance(target, point);
				// Same scan as GetNearest with the comparison reversed; ties keep the earliest.
				if (sqrDistance > length) {
					length = sqrDistance;
					farthestTarget = target;
				}
			}
			
			return farthestTarget;
		}

		/// <summary>
		/// 円が点を含んでいるか
		/// </summary>
		/// <returns><c>true</c>, if contains point was circled, <c>false</c> otherwise.</returns>
		/// <param name="center">Center.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="point">Point.</param>
		public static bool CircleContainsPoint(F32Vector2 center, FFloat32 radius, F32Vector2 point) {
			//距離
			FFloat32 x = point.x - center.x;
			FFloat32 y = point.y - center.y;
			
			// Points on the circle's edge count as contained.
			return (((x * x) + (y * y)) <= (radius * radius));
		}

		/// <summary>
		/// 線分判定をします
		/// </summary>
		/// <param name="p1">A start.</param>
		/// <param name="v1">A vector.</param>
		/// <param name="p2">B start.</param>
		/// <param name="v2">B vector.</param>
		public static bool IsHitSegments(F32Vector2 p1, F32Vector2 v1, F32Vector2 p2, F32Vector2 v2) {
			// Segments are p1 + ss·v1 and p2 + tt·v2 with ss and tt in [0, 1]; solving gives ss =
			// Cross(v3, v2) / d and tt = Cross(v3, v1) / d, so t feeds ss and s feeds tt.
			// Parallel, collinear or zero-length segments give d = 0 and return false.
			FFloat32 d = F32Vector2.Cross(v1, v2);
			if (d == 0) return false;

			F32Vector2 v3 = p2 - p1;

			FFloat32 s = F32Vector2.Cross(v3, v1);
			FFloat32 t = F32Vector2.Cross(v3, v2);
			FFloat32 ss = t / d;
			FFloat32 tt = s / d;

			// Endpoints are inclusive. Example: p1 (0,0), v1 (2,2), p2 (0,2), v2 (2,-2) give d =
			// -8 and ss = tt = 0.5, a crossing at (1,1).
			if (ss < 0 || ss > 1 || tt < 0 || tt > 1) {
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// 線分同士の交差判定をします
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="s1">S1.</param>
		/// <param name="e1">E1.</param>
		/// <param name="s2">S2.</param>
		/// <param name="e2">E2.</param>
		public static bool GetIntersectionPoint(ref F32Vector2 result,  F32Vector2 s1,  F32Vector2 e1,  F32Vector2 s2,  F32Vector2 e2)  
		{
			
			// Same solve as IsHitSegments but from endpoints; zero means parallel, and result is
			// left untouched on every false return.
			FFloat32 dxd1 = (e1.x - s1.x) * (e2.y - s2.y) - (e1.y - s1.y) * (e2.x - s2.x);
			if (dxd1 == FFloat32.kZero) {
				return false;
			}

			F32Vector2 v = s2 - s1;

			FFloat32 ss = ((e2.y - s2.y) * v.x - (e2.x-s2.x) * v.y) / dxd1;
			FFloat32 tt = ((e1.y-s1.y)  * v.x - (e1.x-s1.x)  * v.y) / dxd1;
			
			if(ss < FFloat32.kZero || ss>FFloat32.kOne) {
				return false;
			}  
			if(tt < FFloat32.kZero || tt>FFloat32.kOne){
				return false;
			}
			
			result = s1 + ss * (e1-s1);
			
			return true;
		} 

		/// <summary>
		/// Works relative to the circle's centre: the infinite line through start and end meets the
		/// circle, then each crossing is kept only if it lies strictly between the ends.
		/// </summary>
		public static CircleIntersectionResult GetIntersectionPoints(out F32Vector2[] result, F32Vector2 start, F32Vector2 end, F32Vector2 center, FFloat32 radius) {
			// Starting empty means OutOfCircle and ContainsAll also return a non-null array.
			result = Enumerable.Empty<F32Vector2>().ToArray();
			
			F32Vector2 vecStart = start - center;
			F32Vector2 vecEnd = end - center;
			F32Vector2 vecStEd = vecStart - vecEnd;

	    	FFloat32 xVecStEd = -vecStEd.y;
	    	FFloat32 yVecStEd = vecStEd.x;
			FFloat32 cross = -F32Vector2.Cross(vecStart, vecEnd);
			// distance holds the squared segment length; a zero-length segment is given epsilon so
			// the divisions below stay defined.
			FFloat32 distance = xVecStEd * xVecStEd + yVecStEd * yVecStEd;
			if (distance == FFloat32.kZero) {
				distance = new FFloat32(FFloat32.eValueType.EPSILON);
			}
			FFloat32 xCross = xVecStEd * cross;
			FFloat32 yCross = yVecStEd * cross;

			// cross divided by the segment length is the centre's distance to the line, so the
			// sign of r²·L² - cross² says whether the line misses, touches or passes through.
			FFloat32 discriminant = radius * radius * distance - cross * cross;

			// 判別式4種
			if (discriminant < FFloat32.kZero) {
				// 交点無し
				return CircleIntersectionResult.OutOfCircle;
			} else if (discriminant == FFloat32.kZero) {
				// 接する
				result = new F32Vector2[] { new F32Vector2(-xCross / distance, -yCross / distance) + center };

				// The touching point is the foot of the perpendicular from the centre, returned
				// without the between-the-ends filter.
				return CircleIntersectionResult.Tangency;
			} 

			discriminant = Math.Sqrt(discriminant);
			F32Vector2 a_p_i1_p = new F32Vector2((-xCross - yVecStEd * discriminant) / distance, (-yCross + xVecStEd * discriminant) / distance) + center;
			F32Vector2 a_p_i2_p = new F32Vector2((-xCross + yVecStEd * discriminant) / distance, (-yCross - xVecStEd * discriminant) / distance) + center;

			var v_se = (end - start).Normalize();
			var v_es = (start - end).Normalize();

			// ベクトルの前方にあるかどうかを判定
			bool se_i1_foward = ContainsFoward(start, v_se, a_p_i1_p);
			bool es_i1_foward = ContainsFoward(end, v_es, a_p_i1_p);
			bool se_i2_foward = ContainsFoward(start, v_se, a_p_i2_p);
			bool es_i2_foward = ContainsFoward(end, v_es, a_p_i2_p);

			// 同方向にあり、先端に位置するのを抽出します
			bool i1_exist = se_i1_foward && es_i1_foward;
			bool i2_exist = se_i2_foward && es_i2_foward;

			// 1箇所だけ見つかった
			if (i1_exist && !i2_exist) {
				result = new F32Vector2[] { a_p_i1_p };
				// The off-segment crossing lies past one end; ahead of start means past end, so
				// end is inside. Example: centre (0,0), radius 5, segment (0,0) to (10,0) gives
				// (5,0) on the segment and (-5,0) behind start, so ContainsStart with [(5,0)].
				return se_i2_foward ? CircleIntersectionResult.ContainsEnd : CircleIntersectionResult.ContainsStart;
			} else if (i2_exist && !i1_exist) {
				result = new F32Vector2[] { a_p_i2_p };
				return se_i1_foward ? CircleIntersectionResult.ContainsEnd : CircleIntersectionResult.ContainsStart;
			} else if (!i1_exist && !i2_exist) {
				// 見つからなかった
				// 範囲内にある場合は丸ごと含んでいる
				bool containsAll = CircleContainsPoint(center, radius, start) && CircleContainsPoint(center, radius, end);
				// No crossing between the ends means the segment is wholly inside, both ends
				// within the radius, or wholly outside.
				return containsAll ? CircleIntersectionResult.ContainsAll : CircleIntersectionResult.OutOfCircle;
			}
			// 2箇所とも見つかった
			result = new F32Vector2[] { a_p_i1_p, a_p_i2_p };

			return CircleIntersectionResult.HasIntersect;
		}
		 
		/// <summary>
		/// 円周上の座標を求める.
		/// </summary>
		/// <returns>The point on the circumference.</returns>
		/// <param name="target">Target.</param>
		/// <param name="degree">Degree.</param>
		public static F32Vector2 GetPointOnTheCircumference(Area2DInterface target, FFloat32 degree) {
			// Returns where a ray from weightPoint, in the direction built from degree, meets the
			// shape's boundary; a failed cast or no crossing gives the zero vector.
			if (target.GetInterfaceType() == CollisionInterfaceType.CIRCLE) {
				var circle = target as Circle2DInterface;
				if (circle != null) {
					return circle.weightPoint + F32Vector2.CreateNormalVectorFromDegree(degree) * circle.radius;
				}
			} else if (target.GetInterfaceType() == CollisionInterfaceType.RECT) {
				var rect = target as Rect2DInterface;
				if (rect != null) {
					// For non-negative sizes width + height exceeds half the diagonal, so the ray
					// reaches the edge.
					F32Vector2 lastPoint = rect.weightPoint + F32Vector2.CreateNormalVectorFromDegree(degree) * (rect.width + rect.height);
					var points = new F32Vector2[] {rect.weightPoint + new F32Vector2(-rect.width * FFloat32.kHalf, rect.height * FFloat32.kHalf),
													rect.weightPoint + new F32Vector2(rect.width * FFloat32.kHalf, rect.height * FFloat32.kHalf),
													rect.weightPoint + new F32Vector2(rect.width * FFloat32.kHalf, -rect.height * FFloat32.kHalf),
													rect.weightPoint + new F32Vector2(-rect.width * FFloat32.kHalf, -rect.height * FFloat32.kHalf)};
					// se starts at the last corner so the closing edge is checked first; the first
					// edge crossed wins, so a ray through a corner reports the earlier edge.
					F32Vector2 se = points[points.Length - 1];
					for (int i=0; i<points.Length; i++) {
						F32Vector2 ee = points[i];
						F32Vector2 p = new F32Vector2();
						if (GetIntersectionPoint(ref p, rect.weightPoint, lastPoint, se, ee)) {
							return p;
						}
						se = ee;
					}
				}
			} else if(target.GetInterfaceType() == CollisionInterfaceType.POLY) {
				var poly = target as PolyRect2DInterface;
				if (poly != null) {
					// The square root of the largest squared distance is used as the ray length,
					// so the ray reaches the farthest vertex. An empty points array throws.
					FFloat32 length = Math.Sqrt(poly.points.Select(s => F32Vector2.SqrDistance(poly.weightPoint, s)).Max());
					F32Vector2 lastPoint = poly.weightPoint + F32Vector2.CreateNormalVectorFromDegree(degree) * length;
					F32Vector2 se = poly.points[poly.points.Length - 1];
					for (int i=0; i<poly.points.Length; i++) {
						F32Vector2 ee = poly.points[i];
						F32Vector2 p = new F32Vector2();
						if (GetIntersectionPoint(ref p, poly.weightPoint, lastPoint, se, ee)) {
							return p;
						}
						se = ee;
					}
				}
			}

			return F32Vector2.kZero;
		}
		
		/// <summary>
		/// 円と円の交点を求める
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="center1">Center1.</param>
		/// <param name="radius1">Radius1.</param>
		/// <param name="center2">Center2.</param>
		/// <param name="radius2">Radius2.</param>
		public static void GetIntersectionPoints(out F32Vector2[] result, F32Vector2 center1, FFloat32 radius1, F32Vector2 center2, FFloat32 radius2) {
			// distance holds the squared centre distance D², given epsilon when centres coincide
			// so the divisions stay defined.
			FFloat32 xd = center2.x - center1.x;
			FFloat32 yd = center2.y - center1.y;
			FFloat32 distance = (xd * xd + yd * yd);
			if (distance == FFloat32.kZero) {
				distance = new FFloat32(FFloat32.eValueType.EPSILON);
			}

			// t1 / D is the distance from center1 to the chord's midpoint and t2 / D² the squared
			// half-chord, so negative t2 means no crossing.
			FFloat32 t1 = (distance + radius1 * radius1 - radius2 * radius2) * FFloat32.kHalf;
			FFloat32 t2 = radius1 * radius1 * distance - t1 * t1;

			FFloat32 x;
			FFloat32 y;
			// 交点があるかどうかを判定する
			if (t2 >= FFloat32.kZero) {
				t2 = Math.Sqrt(t2);
				result = new F32Vector2[2];

				// Example: centres (0,0) and (6,0), both radius 5, give D² = 36, t1 = 18, t2 = 576
				// with root 24, so (3,-4) then (3,4); tangent circles give t2 = 0 and two equal
				// points.
				x = (t1 * xd + t2 * yd) / distance + center1.x;
				y = (t1 * yd - t2 * xd) / distance + center1.y;
				result[0] = new F32Vector2(x, y);

				x = (t1 * xd - t2 * yd) / distance + center1.x;
				y = (t1 * yd + t2 * xd) / distance + center1.y;
				result[1] = new F32Vector2(x, y);

			} else {
				// 交点なし
				result = Enumerable.Empty<F32Vector2>().ToArray();
			}
		}
	}
}
