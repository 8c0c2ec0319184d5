/*
 * Gives a unit a collision shape that can be placed at any position. Each subclass owns a single
 * shape object. GetCollision moves that shape's center to the given position and returns the same
 * object, so an area obtained earlier also moves when GetCollision is called again.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Collision;
using System.Runtime;
using Unity.IL2CPP.CompilerServices;
namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public abstract class UnitCollisionBase
	{
		public abstract Area2DInterface GetCollision(F32Vector2 position);
	}
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitCollisionCircle : UnitCollisionBase
	{
		private Circle2D m_collision = new Circle2D();
		public FFloat32 radius
		{
			get
			{
				return this.m_collision.radius;
			}
			set
			{
				this.m_collision.radius = value;
			}
		}
		public UnitCollisionCircle(FFloat32 rad)
		{
			this.radius = rad;
		}
		/// <summary>
		/// No new shape is created per call; the returned area is shared with every later call.
		/// </summary>
		public override Area2DInterface GetCollision(F32Vector2 position)
		{
			this.m_collision.center = position;
			return this.m_collision;
		}
	}
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitCollisionRect : UnitCollisionBase
	{
		private Rect2D m_collision = new Rect2D();
		public FFloat32 width
		{
			get
			{
				return this.m_collision.width;
			}
			set
			{
				this.m_collision.width = value;
			}
		}
		public FFloat32 height
		{
			get
			{
				return this.m_collision.height;
			}
			set
			{
				this.m_collision.height = value;
			}
		}
		public UnitCollisionRect(FFloat32 wid, FFloat32 hei)
		{
			this.width = wid;
			this.height = hei;
		}
		public override Area2DInterface GetCollision(F32Vector2 position)
		{
			this.m_collision.center = position;
			return this.m_collision;
		}
	}
}
