/*
 * Provides a two-component vector in the FFloat32 fixed-point type, with distance, dot, cross,
 * interpolation, normalization and angle helpers. Magnitude comparisons in Max, Min and Normalize
 * widen to F64Vector2 before squaring, while the other maths stays in FFloat32. Conversions to and
 * from UnityEngine.Vector2 go through the FloatVector property, which reads and writes each
 * component's FloatValue.
 */
using System;
namespace PRIVAVO.Unity.FixedPoint
{
  
    /// <summary>
    /// As a struct it is copied on assignment, so the mutating method Normalize changes only the
    /// variable it is called on.
    /// </summary>
    public struct F32Vector2
    {
        public F32Vector2(FFloat32 x, FFloat32 y)
        {
            this.x = x;
            this.y = y;
        }

        public F32Vector2(float x, float y)
        {
            this.x = new FFloat32(x);
            this.y = new FFloat32(y);
        }

        public F32Vector2(UnityEngine.Vector2 vec)
        {
            // A struct constructor must assign every field before it can call a property setter on
            // this, so both fields get a zero placeholder that FloatVector then overwrites.
            x = y = new FFloat32(0);
            FloatVector = vec;
        }
        /// <summary>
        /// Public and mutable, so callers can write a single component directly.
        /// </summary>
        public FFloat32 x;
        public FFloat32 y;
        /// <summary>
        /// Built once from float literals through the float constructor and shared by every caller
        /// as read-only values.
        /// </summary>
        public static readonly F32Vector2 kOne = new F32Vector2(1.0f, 1.0f);
        public static readonly F32Vector2 kZero = new F32Vector2(0.0f, 0.0f);

        /// <summary>
        /// 度数からF32Vector2を作成
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static F32Vector2 CreateNormalVectorFromDegree(FFloat32 degree)
        {
            // Converts degrees to radians, then takes cosine for x and sine for y, so the result
            // has length 1 up to rounding; for example 90 gives about (0, 1).
            FFloat32 arg = degree * FFloat32.kDeg2Rad;
            return new F32Vector2(Math.Cos(arg), Math.Sin(arg));
        }
        /// <summary>
        /// 二点間の距離の２乗を取得します
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat32 SqrDistance(F32Vector2 a, F32Vector2 b)
        {
            // Subtracts per axis, squares and adds, with no square root, so it is cheaper for
            // comparisons; for example (0,0) and (3,4) give 9 + 16 = 25.
            FFloat32 diff_x = a.x - b.x;
            FFloat32 distance = diff_x * diff_x;
            diff_x = a.y - b.y;
            distance += diff_x * diff_x;
            return distance;
        }
        /// <summary>
        /// 二点間の距離を取得します.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat32 Distance(F32Vector2 a, F32Vector2 b)
        {

            // Square root of SqrDistance, so the (0,0) to (3,4) example returns 5.
            return Math.Sqrt(SqrDistance(a, b));
        }
        /// <summary>
        /// ベクトルの内積を計算し実数を返します.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static FFloat32 Dot(F32Vector2 lhs, F32Vector2 rhs)
        {
            // Sum of the component products; perpendicular vectors give 0, and (1,2)·(3,4) gives 3
            // + 8 = 11.
            return new FFloat32(lhs.x * rhs.x + lhs.y * rhs.y);
        }
        /// <summary>
        ///  2D 面積の計算に使用できるベクトルの外積を求めます.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static FFloat32 Cross(F32Vector2 lhs, F32Vector2 rhs)
        {
            // Z component of the 3D cross product; (1,0)×(0,1) gives 1 and swapping the arguments
            // gives -1, so the sign shows which way rhs turns from lhs.
            return lhs.x * rhs.y - lhs.y * rhs.x;
        }

        /// <summary>
        /// ２位置ベクトル間を時間比率に応じて線形補間を行い、新たな位置ベクトルを返します.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static F32Vector2 Lerp(F32Vector2 from, F32Vector2 to, FFloat32 t)
        {
            F32Vector2 ret;
            // t is not clamped: 0 returns from, 1 returns to, 0.5 the midpoint, and 2 extrapolates
            // past to.
            ret.x = from.x + t * (to.x - from.x);
            ret.y = from.y + t * (to.y - from.y);
            return ret;
        }

        /// <summary>
        /// ２つのベクトルの大きさを比較し，より大きい側を返します.
        /// 比較にはベクトルの長さではなく Sqrt する前の値を使用し，小数計算時の誤差を回避しようとしています.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static F32Vector2 Max(F32Vector2 lhs, F32Vector2 rhs)
        {
            // Both vectors are widened to F64Vector2 before squaring; the strict comparison means
            // equal lengths return rhs.
            F64Vector2 l = new F64Vector2(lhs);
            F64Vector2 r = new F64Vector2(rhs);
            if (F64Vector2.Dot(l, l) > F64Vector2.Dot(r, r))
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
        public static F32Vector2 Min(F32Vector2 lhs, F32Vector2 rhs)
        {
            // The strict comparison means equal lengths return rhs here too.
            F64Vector2 l = new F64Vector2(lhs);
            F64Vector2 r = new F64Vector2(rhs);
            if (F64Vector2.Dot(l, l) < F64Vector2.Dot(r, r))
            {
                return lhs;
            }
            else
            {
                return rhs;
            }
        }

        public bool IsZeroVector()
        {
            // Compares the raw stored values, so only exactly zero components count and any tiny
            // nonzero component makes this false.
            if (x.GetValue() == 0 && y.GetValue() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 同じ向きを示し，長さ 1 （正規化されたベクトル）を返します.
        /// 0 ベクトルの正規化は 0 ベクトルを返します.
        /// </summary>
        /// <returns></returns>
        public F32Vector2 Normalize()
        {
            // Computes the length in F64Vector2, then multiplies each component by its reciprocal
            // narrowed to FFloat32; (3,4) has length 5 and factor 0.2, giving (0.6, 0.8). It
            // changes this and returns a copy of the result.
            F64Vector2 vec = new F64Vector2(this);
            FFloat64 mag = Math.Sqrt(F64Vector2.Dot(vec, vec));
            // A zero length sets both raw values to 0 and returns before the division.
            if (mag == 0.0f)
            {
                x.IntValue = 0;
                y.IntValue = 0;
                return this;
            }
            FFloat64 magInv = new FFloat64(1.0f) / mag;
            FFloat32 magInv32 = new FFloat32(magInv);
            x = x * magInv32;
            y = y * magInv32;

            return this;
        }

        public FFloat32 GetSqrMagnitude()
        {
            // Squares in FFloat32 without widening, unlike the comparison in Max and Min.
            return x * x + y * y;
        }
        
        public FFloat32 GetMagnitude()
        {
            FFloat32 ret = Math.Sqrt(GetSqrMagnitude());
            return ret;
        }

        /// <summary>
        /// 座標を代表する文字列を返します.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Text is produced from the Unity Vector2, so it shows the float conversion in Unity's
            // formatting.
            return FloatVector.ToString();
        }
        public String ToString(string format)
        {
            return FloatVector.ToString(format);
        }
        public override bool Equals(System.Object other)
        {
            if (other == null) return false;
            // Casts without a type check, then compares components with FFloat32 equality,
            // matching operator ==.
            F32Vector2 vec = (F32Vector2)other;
            if (x == vec.x && y == vec.y) return true;
            return false;
        }

        public override int GetHashCode()
        {
            // XORs the raw integer values of both components, so equal vectors always get equal
            // hashes.
            return (x.IntValue ^ y.IntValue);
        }
        /// <summary>
        /// ベクトルの向いている角度を度数法で取得します
        /// </summary>
        /// <returns > </returns>
        public FFloat32 Angle()
        {
            // Converts the Atan2 result to degrees, so (0,1) gives 90 and (-1,0) gives 180.
            return AngleRadian() * FFloat32.kRad2Deg;
        }
        /// <summary>
        /// ベクトルの向いている角度を弧度法で取得します.
        /// </summary>
        /// <returns > </returns>
        public FFloat32 AngleRadian()
        {
            // Atan2 takes y first; the angle is measured from the positive x axis.
            return Math.Atan2(y, x);
        }
        //演算子をオーバーロードしてC#風の計算ができるようになる.
        public static F32Vector2 operator +(F32Vector2 a, F32Vector2 b)
        {
            // Each operator builds a new vector component by component and leaves its operands
            // unchanged.
            return new F32Vector2(a.x + b.x, a.y + b.y);
        }
        public static F32Vector2 operator -(F32Vector2 a, F32Vector2 b)
        {
            return new F32Vector2(a.x - b.x, a.y - b.y);
        }
        public static F32Vector2 operator -(F32Vector2 a)
        {
            return new F32Vector2(-a.x, -a.y);
        }
        /// <summary>
        /// Scalar multiplication is defined in both operand orders, so 2 * v and v * 2 both
        /// compile.
        /// </summary>
        public static F32Vector2 operator *(FFloat32 a, F32Vector2 b)
        {
            return new F32Vector2(a * b.x, a * b.y);
        }
        public static F32Vector2 operator *(F32Vector2 a, FFloat32 b)
        {
            return new F32Vector2(a.x * b, a.y * b);
        }
        public static F32Vector2 operator /(F32Vector2 a, FFloat32 b)
        {
            return new F32Vector2(a.x / b, a.y / b);
        }
        public static bool operator ==(F32Vector2 a, F32Vector2 b)
        {
            // Exact equality of the fixed-point components, with no tolerance.
            if (a.x == b.x && a.y == b.y) return true;
            return false;
        }
        public static bool operator !=(F32Vector2 a, F32Vector2 b)
        {
            if (a.x != b.x || a.y != b.y) return true;
            return false;
        }
        //暗黙的変換をオーバーロードして型を自動変換してくれるように.
        public static implicit operator F32Vector2(F32Vector3 v)
        {
            // Drops z, so assigning an F32Vector3 to an F32Vector2 keeps only x and y.
            return new F32Vector2(v.x, v.y);
        }

        public static implicit operator UnityEngine.Vector2(F32Vector2 v)
        { 
            return v.FloatVector;
        }
        //値の変換.UnityEngineの型に変換
        public UnityEngine.Vector2 FloatVector
        {
            // The getter builds a new Unity vector on each call, so changing that copy does not
            // change this; the setter writes each float back through FloatValue.
            get { return new UnityEngine.Vector2(x.FloatValue,y.FloatValue);}
            set {x.FloatValue = value.x; y.FloatValue = value.y;}
        }
        
    }

}
