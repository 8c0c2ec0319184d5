/*
 * A signed 16.16 fixed-point number kept in one int, with arithmetic, comparisons and conversions
 * to and from int, float and FFloat64. Sums and differences work on raw values directly, while
 * products and quotients widen to long and rescale by 65536 before narrowing back. Sqrt, Sin and
 * Atan2 widen to FFloat64, compute there and narrow the answer with To32Value. SinDeg and CosDeg
 * first rescale degrees into the angle unit of Sin. The lookup tables and named constants are
 * built by static initializers.
 */
using System;

namespace PRIVAVO.Unity.FixedPoint
{
    // * 1/65536=/*0.0000152587890625;
    public struct FFloat32 : IComparable<FFloat32>
    {
        // 固定小数として数値を内部保持
        int _value;


        /// <summary>
        /// sin(i * 90deg / 2048) * 32768 for i = 0..2048: a quarter turn in 2048 steps of the
        /// 13-bit (8192 a turn) angle that Sin reads after its shift. Sin doubles the entry into 16.16.
        /// </summary>
        internal static readonly int[] _sinTable13 = CreateTable(i => System.Math.Sin(i * System.Math.PI / 4096) * 32768);

        /// <summary>
        /// atan(i / 2048) for i = 0..2048 in the angle unit of Sin (32768 a turn), so entry 2048 is
        /// 45deg = 4096. Atan2 adds (1 &lt;&lt; 13) per quarter turn.
        /// </summary>
        internal static readonly int[] _atan_table = CreateTable(i => System.Math.Atan(i / 2048.0) * 16384 / System.Math.PI);

        /// <summary>
        /// Fills 2049 entries, for i = 0 through 2048 inclusive, so both ends of the sampled range
        /// have an entry.
        /// </summary>
        static int[] CreateTable(Func<int, double> f)
        {
            int[] table = new int[(1 << 11) + 1];
            for (int i = 0; i < table.Length; i++)
            {
                // System.Math.Round with no mode sends an exact half to the even neighbour, e.g.
                // 2.5 becomes 2.
                table[i] = (int)System.Math.Round(f(i));
            }
            return table;
        }


        /// <summary>
        /// Raw values are 16.16 fixed point like FFloat64, kept in an int; products and quotients
        /// go through long so that only the result has to fit in 32 bits.
        /// </summary>
        public static readonly FFloat32 kOne = new FFloat32(1);
        /// <summary>
        /// Built through the int constructor, so kZero has raw 0 and kOne raw 65536.
        /// </summary>
        public static readonly FFloat32 kZero = new FFloat32(0);
        /// <summary>
        /// Halving raw 65536 by the int divide gives raw 32768 exactly.
        /// </summary>
        public static readonly FFloat32 kHalf = new FFloat32(1) / 2;
        /// <summary>
        /// Integer division truncates: 65536 / 10 is raw 6553, just under 0.1, while the float 0.1
        /// converts to 6554.
        /// </summary>
        public static readonly FFloat32 k0_1 = new FFloat32(1) / 10;
        /// <summary>
        /// Raw 196608 / 2 = 98304, exactly 1.5.
        /// </summary>
        public static readonly FFloat32 k1_5 = new FFloat32(3) / 2;

        /// <summary>
        /// Angles are in the unit of Sin and Atan2, where PI is raw 16384 (see eValueType.PI).
        /// </summary>
        public static readonly FFloat32 kDeg2Rad = new FFloat32(eValueType.PI) / 180;
        /// <summary>
        /// With PI at raw 16384, this is (180 &lt;&lt; 32) / 16384 = raw 47185920 (720.0), so PI
        /// times it gives raw 11796480, 180.0; kDeg2Rad above is 16384 / 180 truncated to raw 91.
        /// </summary>
        public static readonly FFloat32 kRad2Deg = 180 / new FFloat32(eValueType.PI);


        /// <summary>
        /// Picks the special value the eValueType constructor stores; None gives zero.
        /// </summary>
        public enum eValueType
        {
            None,
            PI,
            EPSILON,
        }


        public FFloat32(FFloat32 val)
        {
            this._value = val._value;
        }

        public FFloat32(FFloat64 val)
        {
            this._value = val.To32Value();
        }


        public FFloat32(float f)
        {
            // A struct constructor must assign every field before it can call a member such as the
            // FloatValue setter, hence the zero first.
            this._value = 0;
            this.FloatValue = f;
        }


        public FFloat32(int val)
        {
            this._value = Math.ConvFixed32(val);
        }


        /// <summary>
        /// With the default argument it yields raw 0, the same as default(FFloat32).
        /// </summary>
        public FFloat32(eValueType type = eValueType.None)
        {
            switch (type)
            {
                case eValueType.PI:
                    // As in FFloat64: half of the 32768-raw full turn that Sin works in.
                    this._value = Math.kF_Pi;
                    break;

                // Raw 1 is the smallest positive step, 1/65536.
                case eValueType.EPSILON:
                    this._value = 1;
                    break;

                default:
                    this._value = 0;
                    break;
            }
        }


        /// <summary>
        /// 下位2byteを四捨五入がてら整数にして返す
        /// </summary>
        public int Round()
        {
            // Adds 0.5 and takes IntValue, whose shift floors: 2.5 gives 3, 2.4 gives 2, and -2.5
            // becomes -2.0 and gives -2.
            FFloat32 val = this;
            val += kHalf;
            return val.IntValue;
        }


        /// <summary>
        /// 平方根を取得 (the root of FFloat64, whose raw value is the same)
        /// </summary>
        public FFloat32 GetSqrt()
        {
            return new FFloat64(this).GetSqrt();
        }


        /// <summary>
        /// 切り捨て整数を返す
        /// </summary>
        public FFloat32 GetFloor()
        {
            // Clearing the 16 fraction bits floors toward negative infinity in two's complement:
            // -1.5 (raw 0xFFFE8000) becomes 0xFFFE0000, which is -2.0.
            return new FFloat32() { _value = _value & ~0xFFFF };
        }


        /// <summary>
        /// 切り上げ整数を返す
        /// </summary>
        public FFloat32 GetCeil()
        {
            // Adding just under one before clearing the fraction lifts any nonzero fraction to the
            // next integer: 1.25 (raw 81920) becomes 147455, then 131072 (2.0), while an exact 2.0
            // stays 2.0.
            return new FFloat32() { _value = (_value + 0xFFFF) & ~0xFFFF };
        }


        /// <summary>
        /// 四捨五入
        /// </summary>
        public FFloat32 GetRound()
        {
            // Only the 16 fraction bits; for a negative value they come from two's complement, so
            // -0.5 and -2.5 both show 0x8000, an exact half.
            FFloat32 judge = new FFloat32() { _value = _value & 0xFFFF };

            // Adding 0.5 then flooring rounds positive halves up: 2.5 gives 3.0. For a negative
            // exact half the step drops to 0.49, so -2.5 + 0.49 = -2.01 floors to -3.0, and halves
            // round away from zero.
            float minus = 0.5f;

            // -0.5はマイナス、0.5がプラスに大きく映るので、-0.5は少し補正
            if (this < 0 && judge._value == 0x8000)
                minus -= 0.01f;

            // The float step converts through FloatValue's rounding, so 0.49 lands on raw 32113.
            return (this + new FFloat32(minus)).GetFloor();
        }


        /// <summary>
        /// The octants and tables of FFloat64.Atan2, whose index products go through long.
        /// </summary>
        static public FFloat32 Atan2(FFloat32 y, FFloat32 x)
        {
            // Both arguments widen to FFloat64 and the angle narrows back, so the result is in the
            // angle unit of Sin.
            return new FFloat32() { _value = FFloat64.Atan2(new FFloat64(y), new FFloat64(x)).To32Value() };
        }

        static public FFloat32 Sin(FFloat32 x)
        {
            // Same widen, compute and narrow path as Atan2.
            return new FFloat32() { _value = FFloat64.Sin(new FFloat64(x)).To32Value() };
        }

        /// <summary>
        /// sin of an angle in degrees: raw degrees * 32768 / (360 &lt;&lt; 16) is raw / 720 in the
        /// unit of Sin.
        /// </summary>
        static public FFloat32 SinDeg(FFloat32 degree)
        {
            // Example: 90 degrees is raw 5898240, and / 720 gives 8192, a quarter turn. The
            // integer division drops the remainder, so the angle resolves to steps of 720 raw,
            // about 0.011 degrees.
            return Sin(new FFloat32() { _value = degree._value / 720 });
        }

        static public FFloat32 CosDeg(FFloat32 degree)
        {
            // Cosine as the sine of a quarter turn (8192) minus the angle: 0 degrees reads Sin at
            // 8192, giving 1, and 90 degrees reads Sin at 0.
            return Sin(new FFloat32() { _value = (1 << 13) - degree._value / 720 });
        }

        public int GetValue()
        {
            return _value;
        }

        public void SetValue(int fixedValue)
        {
            // Raw 16.16: 65536 means 1.0.
            _value = fixedValue;
        }

        /// <summary>
        /// Sign-extends the raw value; FFloat64 uses the same scale, so no bits are lost.
        /// </summary>
        public long To64Value()
        {
            return _value;
        }

        public void Set64Value(long fixedValue)
        {
            // Only the low 32 bits are kept, so values beyond ±32768.0 wrap.
            _value = (int)fixedValue;
        }

        public override string ToString()
        {
            // Goes through float, which holds 24 significant bits, so raw values beyond 2^24
            // (above 256.0 in size) may print with their lowest fraction bits dropped.
            return FloatValue.ToString();
        }

        /// <summary>
        /// Equal exactly when the raw values match, as with ==.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            FFloat32 o = (FFloat32)other;
            return this._value == o._value;
        }

        public override int GetHashCode()
        {
            // Uses only the integer part: equal values always share a hash, and values that differ
            // only in their fraction collide.
            return this.IntValue;
        }

        public int CompareTo(FFloat32 other)
        {
            // Raw order is numeric order, since the scale is linear and signed.
            return _value.CompareTo(other._value);
        }


        public static FFloat32 operator +(FFloat32 a, FFloat32 b)
        {
            // Raw values add directly because both share the 65536 scale; the sum is exact while
            // it stays within the int range.
            return new FFloat32() { _value = a._value + b._value };
        }

        public static FFloat32 operator -(FFloat32 a, FFloat32 b)
        {
            return new FFloat32() { _value = a._value - b._value };
        }

        public static FFloat32 operator -(FFloat32 a)
        {
            return new FFloat32() { _value = -a._value };
        }

        /// <summary>
        /// 乗算
        /// 固定小数同志なので16ビット分シフトする
        /// </summary>
        public static FFloat32 operator *(FFloat32 a, FFloat32 b)
        {
            // The long product carries 32 fraction bits, and dividing by 65536 drops 16 of them,
            // truncating toward zero. Example: 1.5 * 2.5 is 98304 * 163840 = 16106127360, then /
            // 65536 = 245760, which is 3.75.
            return new FFloat32() { _value = (int)((long)a._value * b._value / (1 << 16)) };
        }

        public static FFloat32 operator /(FFloat32 a, FFloat32 b)
        {
            // Shifting the dividend up 16 bits first keeps the quotient in 16.16: 3 / 2 is (196608
            // << 16) / 131072 = 98304, which is 1.5. A raw zero divisor throws
            // DivideByZeroException.
            return new FFloat32() { _value = (int)(((long)a._value << 16) / b._value) };
        }

        public static FFloat32 operator +(FFloat32 a, int b)
        {
            // The int is rescaled to 16.16 before adding.
            return new FFloat32() { _value = a._value + Math.ConvFixed32(b) };
        }

        public static FFloat32 operator -(FFloat32 a, int b)
        {
            return new FFloat32() { _value = a._value - Math.ConvFixed32(b) };
        }

        public static FFloat32 operator *(FFloat32 a, int b)
        {
            // An int carries no scale, so the raw value is multiplied with no shift: 1.5 * 3 is
            // 98304 * 3 = 294912, which is 4.5.
            return new FFloat32() { _value = (int)((long)a._value * b) };
        }

        public static FFloat32 operator /(FFloat32 a, int b)
        {
            // Divides the raw value directly, truncating toward zero: raw 65536 / 3 is 21845,
            // slightly below 1/3.
            return new FFloat32() { _value = (int)((long)a._value / b) };
        }

        public static FFloat32 operator +(int a, FFloat32 b)
        {
            return new FFloat32() { _value = Math.ConvFixed32(a) + b._value };
        }

        public static FFloat32 operator -(int a, FFloat32 b)
        {
            return new FFloat32() { _value = Math.ConvFixed32(a) - b._value };
        }

        public static FFloat32 operator *(int a, FFloat32 b)
        {
            return new FFloat32() { _value = (int)(a * (long)b._value) };
        }

        public static FFloat32 operator /(int a, FFloat32 b)
        {
            // The int is widened and shifted so its effective scale is 2^32 and the quotient lands
            // in 16.16; kRad2Deg is a worked case.
            return new FFloat32() { _value = (int)((Math.ConvFixed64(a) << 16) / b._value) };
        }


        public static bool operator ==(FFloat32 a, FFloat32 b) { return a._value == b._value; }
        public static bool operator !=(FFloat32 a, FFloat32 b) { return a._value != b._value; }
        public static bool operator >(FFloat32 a, FFloat32 b) { return a._value > b._value; }
        public static bool operator <(FFloat32 a, FFloat32 b) { return a._value < b._value; }
        public static bool operator >=(FFloat32 a, FFloat32 b) { return a._value >= b._value; }
        public static bool operator <=(FFloat32 a, FFloat32 b) { return a._value <= b._value; }

        // Integers compare in long, so every int is compared exactly.
        public static bool operator ==(FFloat32 a, int b) { return a._value == Math.ConvFixed64(b); }
        public static bool operator !=(FFloat32 a, int b) { return a._value != Math.ConvFixed64(b); }
        public static bool operator >(FFloat32 a, int b) { return a._value > Math.ConvFixed64(b); }
        public static bool operator <(FFloat32 a, int b) { return a._value < Math.ConvFixed64(b); }
        public static bool operator >=(FFloat32 a, int b) { return a._value >= Math.ConvFixed64(b); }
        public static bool operator <=(FFloat32 a, int b) { return a._value <= Math.ConvFixed64(b); }
        public static bool operator ==(int a, FFloat32 b) { return Math.ConvFixed64(a) == b._value; }
        public static bool operator !=(int a, FFloat32 b) { return Math.ConvFixed64(a) != b._value; }
        public static bool operator >(int a, FFloat32 b) { return Math.ConvFixed64(a) > b._value; }
        public static bool operator <(int a, FFloat32 b) { return Math.ConvFixed64(a) < b._value; }
        public static bool operator >=(int a, FFloat32 b) { return Math.ConvFixed64(a) >= b._value; }
        public static bool operator <=(int a, FFloat32 b) { return Math.ConvFixed64(a) <= b._value; }


        public static implicit operator FFloat32(int val)
        {
            // Any int converts implicitly, which lets expressions such as 90 + step / 2 mix ints
            // with FFloat32.
            return new FFloat32(val);
        }

        public static implicit operator FFloat32(float val)
        {
            // Floats convert implicitly to the nearest 1/65536 through FloatValue's setter.
            return new FFloat32(val);
        }

        /// <summary>
        /// 64ビットへ変換 (lossless)
        /// </summary>
        public static implicit operator FFloat64(FFloat32 val)
        {
            return new FFloat64(val);
        }


        /// <summary>
        /// Floatで数値を参照
        /// </summary>
        public float FloatValue
        {
            get
            {
                // Raw over 65536 as a float; this is exact only while the raw value fits float's
                // 24-bit significand.
                return _value / 65536.0f;
            }

            set
            {
                // Mathf.Round goes to the nearest integer and sends an exact .5 to the even one:
                // 0.1f gives 6553.6, rounded to raw 6554.
                _value = (int)UnityEngine.Mathf.Round(value * 65536);
            }
        }


        public int IntValue
        {
            get
            {
                // The arithmetic shift floors toward negative infinity, so -0.5 gives -1 and 1.75
                // gives 1.
                return _value >> 16;
            }
            set
            {
                // Drops any old fraction, leaving a whole number.
                _value = Math.ConvFixed32(value);
            }
        }
    }
}
