using System;

namespace PRIVAVO.Unity.FixedPoint
{
	// 固定小数点計算用数学関数
	public struct Math
	{
		/// <summary>
		/// π
		/// </summary>
		public const int kF_Pi = 0x00004000;

		/// <summary>
		/// π
		/// (UnityEngine.Mathfの定義と合わせておくこと。)
		/// </summary>
		public static readonly FFloat32 kPI = new FFloat32(FFloat32.eValueType.PI);

		/// <summary>
		/// アークタンジェント2
		/// </summary>
		/// <param name="y"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public static FFloat32 Atan2(FFloat32 y, FFloat32 x)
		{
			return FFloat32.Atan2(y, x);
		}


		/// <summary>
		/// sin
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public static FFloat32 Sin(FFloat32 x)
		{
			return FFloat32.Sin(x);
		}


		/// <summary>
		/// cos
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public static FFloat32 Cos(FFloat32 x)
		{
			// Relies on cos x = sin(kPI/2 - x), so kPI must be in the same angle unit that Sin
			// expects.
			return FFloat32.Sin(kPI / 2 - x);
		}


		/// <summary>
		/// 平方根
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static FFloat32 Sqrt(FFloat32 f)
		{
			return f.GetSqrt();
		}


		/// <summary>
		/// 絶対値を取得する
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static FFloat32 Abs(FFloat32 f)
		{
			// Any value not below zero is returned unchanged, including zero.
			return f >= 0 ? f : -f;
		}

		/// <summary>
		/// 値を指定された範囲内(最小値と最大値の間)に留める
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		public static FFloat32 Clamp(FFloat32 value, FFloat32 min, FFloat32 max)
		{
			// If min exceeds max, max is checked first and wins.
			if (value > max)
			{
				value = max;
			}
			else if (value < min)
			{
				value = min;
			}
			return value;
		}


        /// <summary>
        /// 引数の値を0以上1以下に制限して返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static FFloat32 Clamp01(FFloat32 value)
        {
            // Compares exactly against raw 1.0 and 0, so any fraction above 1.0 clamps.
            if (value > 1)
            {
                value = FFloat32.kOne;
            }
            else if (value < 0)
            {
                value = FFloat32.kZero;
            }

            return value;
        }


        /// <summary>
        /// 線型補間
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static FFloat32 Lerp(FFloat32 from, FFloat32 to, FFloat32 t)
        {
            // t is not clamped, so values outside 0..1 extrapolate past from or to.
            return from + t * (to - from);
        }


        /// <summary>
        /// 切り捨て浮動小数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat32 Floor(FFloat32 f)
		{
			return f.GetFloor();
		}


		/// <summary>
		/// 切り捨て整数を返す
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static int FloorToInt(FFloat32 f)
		{
			// Floors toward negative infinity: -1.5 gives -2.
			return f.GetFloor().IntValue;
		}


		/// <summary>
		/// 切り上げ浮動小数を返す
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static FFloat32 Ceil(FFloat32 f)
		{
			return f.GetCeil();
		}


		/// <summary>
		/// 切り上げ整数を返す
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static int CeilToInt(FFloat32 f)
		{
			// -1.5 gives -1 and 1.2 gives 2.
			return f.GetCeil().IntValue;
		}


		/// <summary>
		/// 四捨五入した浮動小数を返す
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static FFloat32 Round(FFloat32 f)
		{
			return f.GetRound();
		}


		/// <summary>
		/// 四捨五入した整数を返す
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public static int RoundToInt(FFloat32 f)
		{
			// Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
			return f.GetRound().IntValue;
		}


        /// <summary>
        /// 大きい値を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat32 Max(FFloat32 a, FFloat32 b)
        {
            return a >= b ? a : b;
        }


        /// <summary>
        /// 小さい値を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat32 Min(FFloat32 a, FFloat32 b)
        {
            return a < b ? a : b;
        }


        /// <summary>
        /// アークタンジェント2
        /// </summary>
        /// <param name="y"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static FFloat64 Atan2(FFloat64 y, FFloat64 x)
        {
            return FFloat64.Atan2(y, x);
        }


        /// <summary>
        /// sin
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static FFloat64 Sin(FFloat64 x)
        {
            return FFloat64.Sin(x);
        }


        /// <summary>
        /// cos
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static FFloat64 Cos(FFloat64 x)
        {
            // kPI is the FFloat32 constant. The FFloat32-minus-FFloat64 operator yields the
            // FFloat64 argument for Sin.
            return FFloat64.Sin(kPI / 2 - x);
        }


        /// <summary>
        /// 平方根
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Sqrt(FFloat64 f)
        {
            return f.GetSqrt();
        }


        /// <summary>
        /// 絶対値を取得する
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Abs(FFloat64 f)
        {
            return f >= 0 ? f : -f;
        }

        /// <summary>
        /// 値を指定された範囲内(最小値と最大値の間)に留める
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static FFloat64 Clamp(FFloat64 value, FFloat64 min, FFloat64 max)
        {
            // If min exceeds max, max is checked first and wins.
            if (value > max)
            {
                value = max;
            }
            else if (value < min)
            {
                value = min;
            }
            return value;
        }


        /// <summary>
        /// 引数の値を0以上1以下に制限して返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static FFloat64 Clamp01(FFloat64 value)
        {
            if (value > 1)
            {
                value = FFloat64.kOne;
            }
            else if (value < 0)
            {
                value = FFloat64.kZero;
            }

            return value;
        }


        /// <summary>
        /// 線型補間
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static FFloat64 Lerp(FFloat64 from, FFloat64 to, FFloat64 t)
        {
            // Example: from 2, to 4, t 0.5 gives 2 + 0.5*2 = 3. t is not clamped.
            return from + t * (to - from);
        }


        /// <summary>
        /// 切り捨て浮動小数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Floor(FFloat64 f)
        {
            return f.GetFloor();
        }


        /// <summary>
        /// 切り捨て整数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static int FloorToInt(FFloat64 f)
        {
            // Floors toward negative infinity: -1.5 gives -2.
            return f.GetFloor().IntValue;
        }


        /// <summary>
        /// 切り上げ浮動小数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Ceil(FFloat64 f)
        {
            return f.GetCeil();
        }


        /// <summary>
        /// 切り上げ整数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static int CeilToInt(FFloat64 f)
        {
            return f.GetCeil().IntValue;
        }


        /// <summary>
        /// 四捨五入した浮動小数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Round(FFloat64 f)
        {
            return f.GetRound();
        }


        /// <summary>
        /// 四捨五入した整数を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static int RoundToInt(FFloat64 f)
        {
            // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
            return f.GetRound().IntValue;
        }


        /// <summary>
        /// 大きい値を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Max(FFloat64 a, FFloat64 b)
        {
            return a >= b ? a : b;
        }


        /// <summary>
        /// 小さい値を返す
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FFloat64 Min(FFloat64 a, FFloat64 b)
        {
            return a < b ? a : b;
        }


        public static int ConvFixed32(int val)
        {
            // An int shift keeps only 32 bits, so only -32768 to 32767 convert without wrapping.
            return val << 16;
        }


        public static long ConvFixed64(int val)
        {
            // Widening before the shift lets every int convert: 1 becomes 65536.
            return (long)val << 16;
        }
    }
}
