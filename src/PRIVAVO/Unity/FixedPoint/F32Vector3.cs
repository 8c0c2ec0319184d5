/*
 * Provides a three-component vector in the FFloat32 fixed-point type, mirroring F32Vector2 with an
 * added z axis. Construction accepts FFloat32 or float values, a Unity Vector3 or an F32Vector2,
 * and the 2D form leaves z at zero. Max, Min and Normalize widen to F64Vector3 before squaring,
 * while the distance and dot helpers stay in FFloat32. Unity conversion goes through the
 * FloatVector property, and an implicit conversion widens the vector to F64Vector3.
 */
using System;
namespace PRIVAVO.Unity.FixedPoint
{

    public struct F32Vector3
    {
        public F32Vector3(FFloat32 x, FFloat32 y, FFloat32 z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public F32Vector3(float x, float y, float z)
        {
            this.x = new FFloat32(x);
            this.y = new FFloat32(y);
            this.z = new FFloat32(z);
        }

		public F32Vector3(UnityEngine.Vector3 vec)
		{
			// Fields need definite assignment before the FloatVector setter can run in a struct
			// constructor, so all three start at zero.
			x = y = z = new FFloat32(0);
			FloatVector = vec;
		}

        public F32Vector3(F32Vector2 vec) {
            // Only x and y are copied, so z keeps the zero placeholder.
            x = y = z = new FFloat32(0);
            x = vec.x;
            y = vec.y;
        }


        public FFloat32 x;
        public FFloat32 y;
        public FFloat32 z;
        /// <summary>
        /// (1.0f, 1.0f, 1.0f).
        /// </summary>
        public static readonly F32Vector3 kOne = new F32Vector3(1f, 1f, 1f);

        /// <summary>
        /// (0.0f, 0.0f, 0.0f).
        /// </summary>
        public static readonly F32Vector3 kZero = new F32Vector3(0f, 0f, 0f);

        #region Method
        //演算子をオーバーロードしてC#風の計算ができるようになる.
        public static F32Vector3 operator +(F32Vector3 a, F32Vector3 b)
        {
            // Operators work component by component and return new vectors.
            return new F32Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
        public static F32Vector3 operator -(F32Vector3 a, F32Vector3 b)
        {
            return new F32Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
        public static F32Vector3 operator -(F32Vector3 a)
        {
            return new F32Vector3(-a.x, -a.y, -a.z);
        }
        public static F32Vector3 operator *(FFloat32 a, F32Vector3 b)
        {
            return new F32Vector3(a * b.x, a * b.y, a * b.z);
        }
        public static F32Vector3 operator *(F32Vector3 a, FFloat32 b)
        {
            return new F32Vector3(a.x * b, a.y * b, a.z * b);
        }
        public static F32Vector3 operator /(F32Vector3 a, FFloat32 b)
        {
            return new F32Vector3(a.x / b, a.y / b, a.z / b);
        }
        public static bool operator ==(F32Vector3 a, F32Vector3 b)
        {
            // Exact component equality, with no tolerance.
            if (a.x == b.x && a.y == b.y && a.z == b.z) return true;
            return false;
        }
        public static bool operator !=(F32Vector3 a, F32Vector3 b)
        {
            if (a.x != b.x || a.y != b.y || a.z != b.z) return true;
            return false;
        }
        //暗黙的変換をオーバーロードして型を自動変換してくれるように.
        public static implicit operator F32Vector3(F32Vector2 v)
        {
            // Widens a 2D vector through the constructor, so z is zero.
            return new F32Vector3(v);
        }

        //値の変換.UnityEngineの型に変換
        public UnityEngine.Vector3 FloatVector
        {
            // The getter returns a fresh Unity Vector3; the setter converts each float back into
            // its component.
            get { return new UnityEngine.Vector3(x.FloatValue,y.FloatValue,z.FloatValue);}
            set {x.FloatValue = value.x; y.FloatValue = value.y; z.FloatValue = value.z;}
        }

        public static implicit operator UnityEngine.Vector3(F32Vector3 v)
        {
            return v.FloatVector;
        }


        public static implicit operator F64Vector3(F32Vector3 v)
        {
            // Starts from the default value and assigns each FFloat32 component to an FFloat64
            // field, so the result holds the same three components in the 64-bit type.
            F64Vector3 t = default(F64Vector3);
            t.x = v.x;
            t.y = v.y;
            t.z = v.z;

            return t;
        }
        /// <summary>
        /// ２点間のベクトル距離の２乗を返します.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat32 DistanceSq(F32Vector3 a, F32Vector3 b)
        {
            // Sum of squared per-axis differences; (1,2,2) against the origin gives 1 + 4 + 4 = 9.
            FFloat32 diff_x = a.x - b.x;
            FFloat32 dist = diff_x * diff_x;
            diff_x = a.y - b.y;
            dist += diff_x * diff_x;
            diff_x = a.z - b.z;
            dist += diff_x * diff_x;
            return dist;
        }
        /// <summary>
        /// ２点間の距離を返します.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat32 Distance(F32Vector3 a, F32Vector3 b)
        {
            // Square root of DistanceSq, so the example above returns 3.
            FFloat32 distSq = DistanceSq(a,b);
            return Math.Sqrt(distSq);
        }

        /// <summary>
        /// ベクトルの内積を返します.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static FFloat32 Dot(F32Vector3 lhs, F32Vector3 rhs)
        {
            // Sum of the three component products, computed in FFloat32.
            return new FFloat32(lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z);
        }

        /// <summary>
        /// ２位置ベクトル間を時間比率に応じて線形補間を行い、新たな位置ベクトルを返します.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static F32Vector3 Lerp(F32Vector3 from, F32Vector3 to, FFloat32 t)
        {
            F32Vector3 ret;
            // Interpolates each axis independently, and t is not clamped, so values outside 0 to 1
            // extrapolate.
            ret.x = from.x + t * (to.x - from.x);
            ret.y = from.y + t * (to.y - from.y);
            ret.z = from.z + t * (to.z - from.z);
            return ret;
        }

        /// <summary>
        /// ２つのベクトルの大きさを比較し，より大きい側を返します.
        /// 比較にはベクトルの長さではなく Sqrt する前の値を使用し，小数計算時の誤差を回避しようとしています.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static F32Vector3 Max(F32Vector3 lhs, F32Vector3 rhs)
        {
            // Widens both vectors before comparing squared lengths; a tie returns rhs.
            F64Vector3 l = new F64Vector3(lhs);
            F64Vector3 r = new F64Vector3(rhs);
            if (F64Vector3.Dot(l, l) > F64Vector3.Dot(r, r))
            {
                return lhs;
            }
            else
            {
                return rhs;
            }
        }

        /// <summary>
        /// ２つのベクトルの大きさを比較し，より小さい側を返します.
        /// 比較にはベクトルの長さではなく Sqrt する前の値を使用し，小数計算時の誤差を回避しようとしています.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static F32Vector3 Min(F32Vector3 lhs, F32Vector3 rhs)
        {
            // A tie in squared length returns rhs.
            F64Vector3 l = new F64Vector3(lhs);
            F64Vector3 r = new F64Vector3(rhs);
            if (F64Vector3.Dot(l, l) < F64Vector3.Dot(r, r))
            {
                return lhs;
            }
            else
            {
                return rhs;
            }
        }

        /// <summary>
        /// 同じ向きを示し，長さ 1 （正規化されたベクトル）を返します.
        /// 0 ベクトルの正規化は 0 ベクトルを返します.
        /// </summary>
        /// <returns></returns>
        public F32Vector3 Normalize()
        {
            // Like F32Vector2.Normalize with an extra axis: (0,3,4) has length 5 and becomes (0,
            // 0.6, 0.8). It mutates this and returns a copy.
            F64Vector3 vec = new F64Vector3(this);
            FFloat64 mag = Math.Sqrt(F64Vector3.Dot(vec, vec));
            // A zero length zeroes every raw value and returns before any division.
            if (mag == 0)
            {
                x.IntValue = 0;
                y.IntValue = 0;
                z.IntValue = 0;
                return this;
            }
            // The divisor recomputes the same square root held in mag.
            FFloat64 magInv = new FFloat64(1.0f) / Math.Sqrt(F64Vector3.Dot(vec, vec));
            FFloat32 magInv32 = new FFloat32(magInv);
            x = x * magInv32;
            y = y * magInv32;
            z = z * magInv32;

            return this;
        }

        //string出力できるようにSystem.Objectのメソッドを上書き
        public override String ToString()
        {
            // Formatting goes through the Unity Vector3 float conversion.
            return FloatVector.ToString();
        }
        public String ToString(string format)
        {
            return FloatVector.ToString(format);
        }
        public override bool Equals(System.Object other)
        {
            if (other == null) return false;
            // Casts without a type check and compares all three components exactly.
            F32Vector3 vec = (F32Vector3)other;
            if (x == vec.x && y == vec.y && z == vec.z) return true;
            return false;
        }

        public override int GetHashCode()
        {
            // XORs the three raw integer values, so equal vectors always hash the same.
            return (x.IntValue ^ y.IntValue ^ z.IntValue);
        }
        #endregion
    }
}
