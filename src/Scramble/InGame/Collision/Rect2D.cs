using UnityEngine;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame.Collision {
	/// <summary>
	/// 座標情報
	/// </summary>
	public class Rect2D : Rect2DInterface, Area2DInterface
	{
		private F32Vector2 m_center = new F32Vector2();
		private FFloat32 m_width;
		private FFloat32 m_height;

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Scramble.InGame.Collision.Rect2D"/> class.
		/// </summary>
		public Rect2D() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Scramble.InGame.Collision.Rect2D"/> class.
		/// </summary>
		/// <param name="center">Center.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public Rect2D(F32Vector2 center, FFloat32 width, FFloat32 height) {
			this.m_center = center;
			this.m_width = width;
			this.m_height = height;
		}

		/// <summary>
		/// 2座標から矩形を作る.
		/// </summary>
		/// <param name="pos1">Position1.</param>
		/// <param name="pos2">Position2.</param>
		public Rect2D(F32Vector2 pos1, F32Vector2 pos2) {
			// Builds the rect from any two opposite corners; the width and height are made
			// non-negative below.
			m_center = (pos1 + pos2) / new FFloat32(2);
			m_width = pos2.x - pos1.x;
			if (m_width < 0) {
				m_width *= -1;
			}
			m_height = pos2.y - pos1.y;
			if (m_height < 0) {
				m_height *= -1;
			}
		}
		#endregion
		#region properly
		/// <summary>
		/// ワールド座標
		/// </summary>
		public F32Vector2 center {
			get {
				return this.m_center;
			}
			set {
				this.m_center = value;
			}
		}

		/// <summary>
		/// 横幅
		/// </summary>
		public FFloat32 width {
			get {
				return this.m_width;
			}
			set {
				this.m_width = value;
			}
		}

		/// <summary>
		/// 縦幅
		/// </summary>
		public FFloat32 height {
			get {
				return this.m_height;
			}
			set {
				this.m_height = value;
			}
		}

		public F32Vector2 weightPoint { get {
				return m_center;
			}}

		#endregion

		public CollisionInterfaceType GetInterfaceType() {
			return CollisionInterfaceType.RECT;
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
			var left = center.x - width / 2;
			var right = center.x + width / 2;
			var top = center.y + height / 2;
			var bottom = center.y - height / 2;
			
			// Edges are inclusive, so a point on the border is inside.
			return left <= position.x && right >= position.x && top >= position.y && bottom <= position.y;
		}
	}
}
