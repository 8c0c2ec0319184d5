/*
 * Provides two- and three-component vectors in the FFloat64 fixed-point type. The F32 vectors
 * widen into them so that squared lengths in Max, Min and Normalize are computed at the wider
 * width. Each struct offers distance, dot, interpolation, magnitude comparison and in-place
 * normalization. Implicit conversions link the F64 and F32 forms and the 2D and 3D forms, and they
 * reach Unity types through the FloatVector properties. Going to F32 narrows each component by an
 * explicit cast, and going from 3D to 2D drops z.
 */
using System;
namespace PRIVAVO.Unity.FixedPoint
{
    /// <summary>
    /// Two-component FFloat64 vector, used by F32Vector2 for its wider magnitude calculations.
    /// </summary>
    public struct F64Vector2
    {
        public F64Vector2(FFloat64 x , FFloat64 y)
        {
			this.x = x;
			this.y = y;
        }

		public F64Vector2(FFloat32 x, FFloat32 y)
		{
			// Each FFloat32 component is widened through the FFloat64 constructor.
			this.x = new FFloat64(x);
			this.y = new FFloat64(y);
		}

		public F64Vector2(float x, float y)
		{
			this.x = new FFloat64(x);
			this.y = new FFloat64(y);
		}

		public F64Vector2(F32Vector2 vec)
		{
			x = new FFloat64(vec.x);
			y = new FFloat64(vec.y);
		}

		public F64Vector2(UnityEngine.Vector2 vec)
		{
			// Both fields need definite assignment before the FloatVector setter can run in a
			// struct constructor.
			x = y = new FFloat64(0);
			FloatVector = vec;
		}
		public FFloat64 x;
        public FFloat64 y;
        public static readonly F64Vector2 kOne = new F64Vector2(1.0f, 1.0f);
        public static readonly F64Vector2 kZero = new F64Vector2(0.0f, 0.0f);

        /// <summary>
        /// Squares and sums the per-axis differences in FFloat64, then takes the root; (0,0) to
        /// (3,4) gives 5.
        /// </summary>
        public static FFloat64 Distance(F64Vector2 a, F64Vector2 b)
        {
            FFloat64 diff_x = a.x - b.x;
            FFloat64 distance = diff_x * diff_x;
            diff_x = a.y - b.y;
            distance += diff_x * diff_x;
            return Math.Sqrt(distance);
        }
        /// <summary>
        /// ベクトルの内積を計算し実数を返します.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static FFloat64 Dot(F64Vector2 lhs, F64Vector2 rhs)
        {
            // Sum of the component products; Max, Min, Normalize and the F32Vector2 comparisons
            // use it for squared length.
            return new FFloat64(lhs.x * rhs.x + lhs.y * rhs.y);
        }

        /// <summary>
        /// ２位置ベクトル間を時間比率に応じて線形補間を行い、新たな位置ベクトルを返します.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static F64Vector2 Lerp(F64Vector2 from, F64Vector2 to, FFloat64 t)
        {
            F64Vector2 ret;
            // t is not clamped, so 0 returns from, 1 returns to, and other values interpolate or
            // extrapolate linearly.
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
        public static F64Vector2 Max(F64Vector2 lhs, F64Vector2 rhs)
        {
            // The values are already FFloat64, so no widening is needed; a tie returns rhs.
            if (Dot(lhs, lhs) > Dot(rhs, rhs))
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
        public static F64Vector2 Min(F64Vector2 lhs, F64Vector2 rhs)
        {
            // A tie returns rhs.
            if (Dot(lhs, lhs) < Dot(rhs, rhs))
            {
                return lhs;
            }
            else
            {
                return rhs;
            }
        }

        /// <summary>
        /// 同じ向きを示し，長さ 1 （正規化されたベクトル）にします.
        /// </summary>
        public void Normalize()
        {
            // Returns nothing and rescales this in place by the reciprocal of the length; (3,4)
            // becomes (0.6, 0.8).
            FFloat64 magInv = new FFloat64(1.0f) / Math.Sqrt(Dot(this, this));
            x = x * magInv;
            y = y * magInv;
        }

        /// <summary>
        /// 座標を代表する文字列を返します.
        /// </summary>
        public override String ToString()
        {
            // Converts to a Unity Vector2 of floats for display.
            return FloatVector.ToString();
        }
        public String ToString(string format)
        {
            return FloatVector.ToString(format);
        }
        public override bool Equals(System.Object other)
        {
            if (other == null) return false;
            // Casts without a type check and compares both components exactly.
            F64Vector2 vec = (F64Vector2)other;
            if (x == vec.x && y == vec.y) return true;
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the raw integer values; equal vectors hash the same.
            return (x.IntValue ^ y.IntValue);
        }
        //演算子をオーバーロードしてC#風の計算ができるようになる.
        public static F64Vector2 operator +(F64Vector2 a, F64Vector2 b)
        {
            // Operators build new vectors component by component.
            return new F64Vector2(a.x + b.x, a.y + b.y);
        }
        public static F64Vector2 operator -(F64Vector2 a, F64Vector2 b)
        {
            return new F64Vector2(a.x - b.x, a.y - b.y);
        }
        public static F64Vector2 operator -(F64Vector2 a)
        {
            return new F64Vector2(-a.x, -a.y);
        }
        public static F64Vector2 operator *(FFloat64 a, F64Vector2 b)
        {
            return new F64Vector2(a * b.x, a * b.y);
        }
        public static F64Vector2 operator *(F64Vector2 a, FFloat64 b)
        {
            return new F64Vector2(a.x * b, a.y * b);
        }
        public static F64Vector2 operator /(F64Vector2 a, FFloat64 b)
        {
            return new F64Vector2(a.x / b, a.y / b);
        }
        /// <summary>
        /// Exact component equality.
        /// </summary>
        public static bool operator ==(F64Vector2 a, F64Vector2 b)
        {
            if (a.x == b.x && a.y == b.y) return true;
            return false;
        }
        public static bool operator !=(F64Vector2 a, F64Vector2 b)
        {
            if (a.x != b.x || a.y != b.y) return true;
            return false;
        }
        //暗黙的変換をオーバーロードして型を自動変換してくれるように.
        public static implicit operator F64Vector3(F64Vector2 v)
        {
            // Widens to 3D with z at zero through the F64Vector3(F64Vector2) constructor.
            return new F64Vector3(v);
        }
        //暗黙的変換をオーバーロードして型を自動変換してくれるように.
        public static implicit operator F64Vector2(F32Vector2 v)
        {
            // Lets an F32Vector2 be used wherever an F64Vector2 is expected.
            return new F64Vector2(v);
        }

        public static implicit operator F32Vector2(F64Vector2 v)
        {
            // Narrows each component with an explicit FFloat32 cast; the operator is implicit, so
            // callers narrow without writing a cast.
            F32Vector2 vec = new F32Vector2();
            vec.x = (FFloat32)v.x;
            vec.y = (FFloat32)v.y;
            return vec;
        }
		public static implicit operator UnityEngine.Vector3(F64Vector2 v)
		{
			// FloatVector is a Vector2, so Unity's own Vector2-to-Vector3 conversion supplies z as
			// 0.
			return v.FloatVector;
		}

		//値の変換.UnityEngineの型に変換
		public UnityEngine.Vector2 FloatVector
		{
			// The getter returns a new Unity Vector2; the setter converts each float back into its
			// component.
			get { return new UnityEngine.Vector2(x.FloatValue, y.FloatValue); }
			set { x.FloatValue = value.x; y.FloatValue = value.y; }
		}

	}
    /// <summary>
    /// Three-component FFloat64 vector, used by F32Vector3 for its wider magnitude calculations.
    /// </summary>
    public struct F64Vector3
    {
        public F64Vector3(FFloat64 x, FFloat64 y, FFloat64 z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

		public F64Vector3(FFloat32 x, FFloat32 y, FFloat32 z)
		{
			this.x = new FFloat64(x);
			this.y = new FFloat64(y);
			this.z = new FFloat64(z);
		}

		public F64Vector3(float x, float y, float z)
		{
			this.x = new FFloat64(x);
			this.y = new FFloat64(y);
			this.z = new FFloat64(z);
		}

		public F64Vector3(F32Vector3 vec)
		{
			x = new FFloat64(vec.x);
			y = new FFloat64(vec.y);
			z = new FFloat64(vec.z);
		}

		public F64Vector3(F64Vector2 vec)
		{
			// Only x and y are copied from the 2D vector, so z stays zero.
			x = y = z = new FFloat64(0);
			x = vec.x;
			y = vec.y;
		}

		public F64Vector3(UnityEngine.Vector3 vec)
		{
			// All fields get zero first so the FloatVector setter can be called inside the struct
			// constructor.
			x = y = z = new FFloat64(0);
			FloatVector = vec;
		}

		public FFloat64 x;
        public FFloat64 y;
        public FFloat64 z;
        public static readonly F64Vector3 kOne = new F64Vector3(1.0f, 1.0f, 1.0f);
        public static readonly F64Vector3 kZero = new F64Vector3(0.0f, 0.0f, 0.0f);


        /// <summary>
        /// Sum of squared axis differences in FFloat64, then the root; (1,2,2) to the origin gives
        /// 3.
        /// </summary>
        public static FFloat64 Distance(F64Vector3 a, F64Vector3 b)
        {
            FFloat64 diff_x = a.x - b.x;
            FFloat64 distance = diff_x * diff_x;
            diff_x = a.y - b.y;
            distance += diff_x * diff_x;
            diff_x = a.z - b.z;
            distance += diff_x * diff_x;
            return Math.Sqrt(distance);
        }
        /// <summary>
        /// ベクトルの内積を計算し実数を返します.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static FFloat64 Dot(F64Vector3 lhs, F64Vector3 rhs)
        {
            // Sum of the three component products.
            return new FFloat64(lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z);
        }

        /// <summary>
        /// ２位置ベクトル間を時間比率に応じて線形補間を行い、新たな位置ベクトルを返します.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static F64Vector3 Lerp(F64Vector3 from, F64Vector3 to, FFloat64 t)
        {
            F64Vector3 ret;
            // Each axis is interpolated separately, and t is not clamped.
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
        public static F64Vector3 Max(F64Vector3 lhs, F64Vector3 rhs)
        {
            // A tie in squared length returns rhs.
            if (Dot(lhs, lhs) > Dot(rhs, rhs))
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
        public static F64Vector3 Min(F64Vector3 lhs, F64Vector3 rhs)
        {
            // A tie returns rhs.
            if (Dot(lhs, lhs) < Dot(rhs, rhs))
            {
                return lhs;
            }
            else
            {
                return rhs;
            }
        }

        /// <summary>
        /// 同じ向きを示し，長さ 1 （正規化されたベクトル）にします.
        /// </summary>
        public void Normalize()
        {
            // Rescales this in place; (0,3,4) becomes (0, 0.6, 0.8).
            FFloat64 magInv = new FFloat64(1.0f) / Math.Sqrt(Dot(this, this));
            x = x * magInv;
            y = y * magInv;
            z = z * magInv;
        }

        /// <summary>
        /// 座標を代表する文字列を返します.
        /// </summary>
        public override String ToString()
        {
            // Formats through the Unity Vector3 float conversion.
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
            F64Vector3 vec = (F64Vector3)other;
            if (x == vec.x && y == vec.y && z == vec.z) return true;
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the three raw integer values.
            return (x.IntValue ^ y.IntValue ^ z.IntValue);
        }
        //演算子をオーバーロードしてC#風の計算ができるようになる.
        public static F64Vector3 operator +(F64Vector3 a, F64Vector3 b)
        {
            // Operators return new vectors and leave their operands unchanged.
            return new F64Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
        public static F64Vector3 operator -(F64Vector3 a, F64Vector3 b)
        {
            return new F64Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
        public static F64Vector3 operator -(F64Vector3 a)
        {
            return new F64Vector3(-a.x, -a.y, -a.z);
        }
        public static F64Vector3 operator *(FFloat64 a, F64Vector3 b)
        {
            return new F64Vector3(a * b.x, a * b.y, a * b.z);
        }
        public static F64Vector3 operator *(F64Vector3 a, FFloat64 b)
        {
            return new F64Vector3(a.x * b, a.y * b, a.z * b);
        }
        public static F64Vector3 operator /(F64Vector3 a, FFloat64 b)
        {
            return new F64Vector3(a.x / b, a.y / b, a.z / b);
        }
        public static bool operator ==(F64Vector3 a, F64Vector3 b)
        {
            // Exact equality on all three components.
            if (a.x == b.x && a.y == b.y && a.z == b.z) return true;
            return false;
        }
        public static bool operator !=(F64Vector3 a, F64Vector3 b)
        {
            if (a.x != b.x || a.y != b.y || a.z != b.z) return true;
            return false;
        }
        //暗黙的変換をオーバーロードして型を自動変換してくれるように.
        public static implicit operator F64Vector2(F64Vector3 v)
        {
            // Drops z, keeping x and y.
            return new F64Vector2(v.x, v.y);
        }

        public static implicit operator F32Vector3(F64Vector3 v)
        {
            // Narrows each component to FFloat32 with an explicit cast inside this implicit
            // operator.
            F32Vector3 vec = new F32Vector3();
            vec.x = (FFloat32)v.x;
            vec.y = (FFloat32)v.y;
            vec.z = (FFloat32)v.z;
            return vec;
        }

        public static implicit operator UnityEngine.Vector3(F64Vector3 v)
        {
            // Converts through FloatVector into Unity floats.
            return v.FloatVector;
        }
        //値の変換.UnityEngineの型に変換
        public UnityEngine.Vector3 FloatVector
        {
            // The getter returns a new Unity Vector3; the setter writes each float back.
            get { return new UnityEngine.Vector3(x.FloatValue, y.FloatValue, z.FloatValue); }
            set { x.FloatValue = value.x; y.FloatValue = value.y; z.FloatValue = value.z; }
        }
    }
}
