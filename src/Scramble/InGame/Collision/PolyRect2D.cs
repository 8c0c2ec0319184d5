/*
 * Polygon collision shape kept as a vertex array whose edges join each vertex to the next and the
 * last back to the first. Shape tests go through MathCollision.IsHit; the point test walks the
 * edges itself. Move and Rotate rewrite vertices in place on the caller's uncopied array and
 * return the same instance; Clone copies the array first.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision
{
	/// <summary>
	/// 多角形の当たり判定
	/// </summary>
	public class PolyRect2D : PolyRect2DInterface, System.ICloneable, Area2DInterface {
		
		private F32Vector2[] m_points;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Scramble.InGame.Collision.PolyRect2D"/> class.
		/// </summary>
		/// <param name="points">座標配列 : 開始位置は複数可.</param>
		public PolyRect2D(F32Vector2[] points) {
			m_points = points;			
		}

		public PolyRect2D(Rect2DInterface rect) {
			// Corners run top-left, top-right, bottom-right, bottom-left with y up, the clockwise
			// order the point test needs.
			m_points = new F32Vector2[] {
				rect.center + new F32Vector2(-rect.width / 2, rect.height / 2),
				rect.center + new F32Vector2(rect.width / 2, rect.height / 2),
				rect.center + new F32Vector2(rect.width / 2, -rect.height / 2),
				rect.center + new F32Vector2(-rect.width / 2, -rect.height / 2)
			};
		}

		#region properly

		public F32Vector2[] points { get {
				return this.m_points;
			} }

		/// <summary>
		/// 図形の中央座標
		/// </summary>
		/// <value>The center.</value>
		public F32Vector2 weightPoint {
			get {
				F32Vector2 sum = new F32Vector2();
				for (int i=0; i<m_points.Length; i++) {
					sum += m_points[i];
				}
				// Mean of the vertices: corners (-2,1), (2,1), (2,-1), (-2,-1) give (0,0).
				FFloat32 length = new FFloat32(m_points.Length);
				return new F32Vector2(sum.x / length, sum.y / length);
			}
		}
		
		#endregion

		public object Clone () {
			return new PolyRect2D(this.m_points.Clone() as F32Vector2[]);
		}

		public PolyRect2D Move(F32Vector2 dir) {
			for (int i=0; i<m_points.Length; i++) {
				m_points[i] = m_points[i] + dir;
			}
			return this;
		}

		public CollisionInterfaceType GetInterfaceType() {
			return CollisionInterfaceType.POLY;
		}

		public PolyRect2D Rotate(FFloat32 degree, F32Vector2 center) {
			FFloat32 cost = FFloat32.CosDeg(degree);
			FFloat32 sint = FFloat32.SinDeg(degree);
			for (int i=0; i<m_points.Length; i++) {
				F32Vector2 s = m_points[i] - center;
				F32Vector2 t = new F32Vector2();
				t.x = cost * s.x - sint * s.y;
				t.y = sint * s.x + cost * s.y;
				m_points[i] = t + center;
			}
			return this;
		}

		/// <summary>
		/// 指定したInterfaceとの判定を行う
		/// </summary>
		/// <param name="target">Target.</param>
		public bool IsHit(Area2DInterface target) {
			return MathCollision.IsHit(this, target);
		}

		/// <summary>
		/// 指定した座標との判定を行う
		/// </summary>
		public bool IsHit(F32Vector2 position) {
			for (int i=0; i<this.points.Length; i++) {
				// 頂点
				int ib = i + 1;
				if (ib == this.points.Length) {
					ib = 0;
				}
				F32Vector2 aStart = this.points[i];
				F32Vector2 aEnd = this.points[ib];
				
				// Inside means strictly right of every edge, i.e. within a convex polygon listed
				// clockwise with y up; points on an edge count as outside.
				if ((aEnd.x - aStart.x) * (position.y - aStart.y) - (position.x - aStart.x) * (aEnd.y - aStart.y) >= 0) {
					// 外部に座標を持つ
					return false;
				}
			}
			// With no vertices the loop is skipped and any point counts as inside.
			return true;
		}
	}
}
