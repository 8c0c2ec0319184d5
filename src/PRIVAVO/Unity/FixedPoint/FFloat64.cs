/*
 * Represents a signed fixed-point number in a 64-bit integer with 16 fraction bits, so 1.0 is
 * stored as 65536 and 0.5 as 32768. Every operator works on that raw integer. Addition and
 * subtraction add raw values, multiplication divides the raw product by 65536, and division shifts
 * the dividend left 16 bits before dividing. Int operands are scaled with Math.ConvFixed64 first,
 * and FFloat32 operands go through their To64Value. Rounding helpers mask or offset the low 16
 * bits, and GetSqrt, Sin and Atan2 use integer bit steps and FFloat32 lookup tables, with angles
 * in raw units where π is kF_Pi (0x4000).
 */
using System;

namespace PRIVAVO.Unity.FixedPoint
{
    // * 1/65536=/*0.0000152587890625;
    public struct FFloat64
    {
        // 固定小数として数値を内部保持
        long _value;


        /// <summary>
        /// Built through the int constructor, so the raw value is 1 &lt;&lt; 16 = 65536.
        /// </summary>
        public static readonly FFloat64 kOne = new FFloat64(1);
        public static readonly FFloat64 kZero = new FFloat64(0);
        /// <summary>
        /// Division scales the dividend first: (65536 &lt;&lt; 16) / ConvFixed64(2) = 4294967296 /
        /// 131072 = 32768, which is exactly 0.5.
        /// </summary>
        public static readonly FFloat64 kHalf = new FFloat64(1) / 2;


        /// <summary>
        /// Selects a preset for the enum constructor; PI loads the raw angle constant and every
        /// other value gives zero.
        /// </summary>
        public enum eValueType
        {
            None,
            PI,
        }


        /// <summary>
        /// コンストラクタ
        /// 通常は浮動小数点でのコンストラクタを使うこと
        /// </summary>
        /// <param name="f"></param>
        public FFloat64(FFloat64 val)
        {
            this._value = val._value;
        }

        public FFloat64(FFloat32 val)
        {
            // The FFloat32 value's To64Value result is stored directly as this raw value, with no
            // further scaling here.
            this._value = val.To64Value();
        }


        public FFloat64(float f)
        {
            // A struct constructor must assign every field before it can use a property on this,
            // so _value is cleared first and the FloatValue setter then overwrites it.
            this._value = 0;
            this.FloatValue = f;
        }


        public FFloat64(int val)
        {
            // The int is scaled into raw form in long arithmetic, so 3 becomes 196608 and the full
            // int range fits without overflow.
            this._value = Math.ConvFixed64(val);
        }


        public FFloat64(eValueType type = eValueType.None)
        {
            // PI stores kF_Pi (16384) as the raw value, which reads as 0.25 through FloatValue,
            // while Sin and Atan2 treat that raw value as half a turn.
            switch (type)
            {
                case eValueType.PI:
                    this._value = Math.kF_Pi;
                    break;

                default:
                    this._value = 0;
                    break;
            }
        }


        /// <summary>
        /// 下位2byteを四捨五入がてら整数にして返す
        /// </summary>
        /// <returns></returns>
        public int Round()
        {
            FFloat64 val = new FFloat64(0);
            val._value = this._value;

            // Adding kHalf and then taking IntValue, an arithmetic shift that floors, rounds
            // halves upward. Example: 2.5 (163840) + 32768 = 196608 >> 16 = 3, while -2.5
            // (-163840) + 32768 = -131072 >> 16 = -2.
            val += kHalf;

            return val.IntValue;
        }


        /// <summary>
        /// 平方根を取得
        /// </summary>
        /// <returns></returns>
        public FFloat64 GetSqrt()
        {
            // With raw r = v * 65536, shifting by 16 gives v * 2^32, whose integer square root is
            // sqrt(v) * 65536, already the raw result. Example: 4.0 is raw 262144, x = 2^34, and
            // the root is 131072 = 2.0.
            long x = _value << 16;

            // A negative x, including one made negative by the shift, returns zero instead of a
            // root.
            if (x < 0)
                return new FFloat64();

            long root = 0;
            long remainder = 0;
            long testDiv = 0;

            // Digit-by-digit binary square root: each pass brings the next two bits of x into
            // remainder, doubles root and the trial divisor, and keeps a 1 bit when the divisor
            // fits. The 32 passes that use x's 64 bits produce the integer root, and the 16 extra
            // passes feed in zeros, adding 16 fraction bits.
            for (int count = 0; count < 48; ++count)
            {
                remainder = (remainder << 2) | ((x >> (64 - 2)) & 0x03);
                x <<= 2;
                root <<= 1;
                testDiv <<= 1;

                // testDiv | 1 is twice the root so far plus one, the amount a new 1 bit would add
                // to the square. After subtracting it, incrementing testDiv keeps it at twice the
                // updated root.
                if ((testDiv | 1) <= remainder)
                {
                    testDiv |= 1;
                    remainder -= testDiv;
                    testDiv += 1;
                    root |= 1;
                }
            }

            // Dropping the 16 extra fraction bits leaves floor(sqrt(x)), which is the raw
            // fixed-point result.
            return new FFloat64() { _value = root >> 16 };
        }


        /// <summary>
        /// 切り捨て整数を返す
        /// </summary>
        /// <returns></returns>
        public FFloat64 GetFloor()
        {
            // Clearing the fraction bits of a two's complement value moves toward negative
            // infinity. Example: -1.5 (raw -98304) becomes -131072, which is -2.0, and 1.5 becomes
            // 1.0.
            return new FFloat64() { _value = _value & ~0xFFFF };
        }


        /// <summary>
        /// 切り上げ整数を返す
        /// </summary>
        /// <returns></returns>
        public FFloat64 GetCeil()
        {
            FFloat64 val = new FFloat64();

            val._value = _value;

            // Adding 0xFFFF carries into the integer part whenever any fraction bit is set, and
            // the mask then clears the fraction. Example: 1.25 (81920) + 65535 = 147455, masked to
            // 131072 = 2.0, while exact 2.0 stays 2.0.
            val._value += 0xFFFF;
            val._value &= ~0xFFFF;

            return val;
        }


        /// <summary>
        /// 四捨五入
        /// </summary>
        /// <returns></returns>
        public FFloat64 GetRound()
        {
            FFloat64 val = new FFloat64();
            FFloat64 judge = new FFloat64();

            // For a negative value, the low 16 bits equal 0x8000 exactly when the value ends in
            // .5. For example, -2.5 is raw -163840 = -3 * 65536 + 32768.
            judge._value = _value & 0xFFFF;

            float minus = 0.5f;

            // -0.5はマイナス、0.5がプラスに大きく映るので、-0.5は少し補正
            if (this < 0 && judge._value == 0x8000)
                minus -= 0.01f;

            // The offset is about 32113 raw in the -x.5 case and 32768 otherwise. -2.5 + 0.49
            // floors to -3, while 2.5 + 0.5 floors to 3, so halves round away from zero on both
            // sides.
            FFloat64 add = new FFloat64(minus);

            val = this + add;

            val = val.GetFloor();

            return val;
        }


        static public FFloat64 Atan2(FFloat64 y, FFloat64 x)
        {
            FFloat64 ans;

            // Each branch picks a quadrant from the signs and divides the smaller magnitude by the
            // larger, so the table index stays within 0..2048. The offsets 1 << 13, 1 << 14 and 1
            // << 15 are half, one and two times kF_Pi.
            if (y._value >= 0)
            {
                if (x._value >= 0)
                {
                    if (y._value < x._value)
                    {
                        //ans = 0..8192 = 0..45(deg)
                        ans._value = FFloat32._atan_table[y._value * 2048 / x._value];
                    }
                    else if (y._value == 0)
                    {
                        // This branch is reached only when y is 0 and x is also 0, so Atan2(0, 0)
                        // returns 0.
                        ans._value = 0;
                    }
                    else
                    {
                        // With y at least x, the table is read with x / y, and the angle is taken
                        // from the half-π mark (1 << 13).
                        ans._value = (1 << 13) - FFloat32._atan_table[x._value * 2048 / y._value];
                    }
                }
                else
                {
                    // y is negated so both values are non-positive. Comparing y > x then means |y|
                    // < |x|, and each quotient of two negatives is a positive index.
                    y._value = -y._value;
                    if (y._value > x._value)
                    {
                        ans._value = -FFloat32._atan_table[y._value * 2048 / x._value] + (1 << 14);
                    }
                    else
                    {
                        ans._value = FFloat32._atan_table[x._value * 2048 / y._value] + (1 << 13);
                    }
                }
            }
            else
            {
                if (x._value <= 0)
                {
                    if (y._value > x._value)
                    {
                        ans._value = FFloat32._atan_table[y._value * 2048 / x._value] + (1 << 14);
                    }
                    else
                    {
                        // Third-quadrant result for |x| ≤ |y|, measured back from 1.5 × kF_Pi.
                        ans._value = -FFloat32._atan_table[x._value * 2048 / y._value] + (1 << 14) + (1 << 13);
                    }
                }
                else
                {
                    // x is negated for the same reason as y in the x < 0 branch, and results here
                    // are measured back from the full turn (1 << 15) or forward from 1.5 × kF_Pi.
                    x._value = -x._value;
                    if (y._value > x._value)
                    {
                        ans._value = -FFloat32._atan_table[y._value * 2048 / x._value] + (1 << 15);
                    }
                    else
                    {
                        ans._value = FFloat32._atan_table[x._value * 2048 / y._value] + (1 << 14) + (1 << 13);
                    }
                }
            }
            return ans;
        }

        static public FFloat64 Sin(FFloat64 x)
        {
            FFloat64 ans = new FFloat64();//need clear
                                          //sin(i*(pai*2/32768))は2の余剰系で循環するので
            long tmp = x._value;
            //負の角度から正の角度に変換
            //これをやる関係上 32767=270度の角度になる
            if (tmp < 0)
            {
                // Negative angles map onto the same cycle of 32768: -(t + 1) % 32768 subtracted
                // from 32767 sends -1 to 32767 and -32768 to 0, which equals t mod 32768.
                tmp = -(tmp + 1);
                tmp %= 32768;
                tmp = 32767 - tmp;
            }
            else
            {
                // A full turn is 32768 raw, twice kF_Pi, so larger angles wrap by the remainder.
                tmp %= 32768;
            }
            //0..32767 = 360(deg), 0..8192=90(deg)
            tmp >>= 2;//0..8191=360(deg), 0..2047=90(deg)
            // After the shift, tmp is 0..8191 and each 2048 step is a quarter turn. The first
            // quarter reads the table directly, and the later quarters reuse it mirrored, negated,
            // or both. Every table entry is doubled before it is stored.
            if (tmp < (1 << 11))
            {
                //sinTableは2048サイズしかない それを4倍に使う
                ans._value = FFloat32._sinTable13[tmp] << 1;
            }
            else
            {
                tmp -= (1 << 11);
                if (tmp < (1 << 11))
                {
                    // The second quarter reads the table backwards from index 2048, since sine
                    // falls back toward zero there.
                    ans._value = FFloat32._sinTable13[(1 << 11) - tmp] << 1;
                }
                else
                {
                    tmp -= (1 << 11);
                    if (tmp < (1 << 11))
                    {
                        // The third quarter repeats the first with its sign flipped.
                        ans._value = -(FFloat32._sinTable13[tmp] << 1);
                    }
                    else
                    {
                        tmp -= (1 << 11);
                        // The fourth quarter reads backwards and flips the sign, returning toward
                        // zero at the full turn.
                        ans._value = -(FFloat32._sinTable13[(1 << 11) - tmp] << 1);
                    }
                }
            }

            return ans;
        }

        public int To32Value()
        {
            // The cast keeps only the low 32 bits of the raw value.
            return (int)_value;
        }

        public void Set32Value(long fixedValue)
        {
            // Stores the argument as the raw value without scaling, so passing 65536 yields 1.0.
            this._value = fixedValue;
        }

        public override string ToString()
        {
            // Text goes through the float conversion, so it shows only float precision.
            return FloatValue.ToString();
        }

        public string ToString(string format)
        {
            return FloatValue.ToString(format);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            // The unboxing cast throws InvalidCastException when other is a boxed value of another
            // type.
            FFloat64 o = (FFloat64)other;
            return this._value == o._value ? true : false;
        }

        public override int GetHashCode()
        {
            // The hash uses only the integer part, so 1.25 and 1.75 both hash to 1. Values equal
            // under Equals share a raw value and therefore also share a hash.
            return this.IntValue;
        }


        /// <summary>
        /// 加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator +(FFloat64 a, FFloat64 b)
        {
            return new FFloat64() { _value = a._value + b._value };
        }


        /// <summary>
        /// 減算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator -(FFloat64 a, FFloat64 b)
        {
            return new FFloat64() { _value = a._value - b._value };
        }


        /// <summary>
        /// 単項マイナス
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static FFloat64 operator -(FFloat64 a)
        {
            return new FFloat64() { _value = -a._value };
        }


        /// <summary>
        /// 乗算
        /// 固定小数同志なので16ビット分シフトする
        /// 注意:  乗数はオーバーフローしやすいので、なるべく浮動小数との乗算を使うこと
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator *(FFloat64 a, FFloat64 b)
        {
            // Integer division truncates toward zero. 1.5 × 1.5 gives 98304 × 98304 / 65536 =
            // 147456 = 2.25, and raw -1 × 0.5 gives -32768 / 65536 = 0.
            return new FFloat64() { _value = a._value * b._value / (1 << 16) };
        }


        /// <summary>
        /// 除算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator /(FFloat64 a, FFloat64 b)
        {
            FFloat64 result = new FFloat64();

            // Pre-shifting keeps the fraction. 3 / 2 gives (196608 << 16) / 131072 = 98304 = 1.5,
            // and a raw divisor of 0 throws DivideByZeroException.
            result._value = (a._value << 16) / b._value;

            return result;
        }


        /// <summary>
        /// ==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(FFloat64 a, FFloat64 b)
        {
            // Equality compares raw values exactly, with no tolerance.
            return a._value == b._value;
        }


        /// <summary>
        /// !==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(FFloat64 a, FFloat64 b)
        {
            return !(a == b);
        }


        /// <summary>
        /// ＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(FFloat64 a, FFloat64 b)
        {
            // The ordering operators compare raw values, which order the same way as the numbers
            // they hold.
            return a._value > b._value ? true : false;
        }


        /// <summary>
        /// ＜
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(FFloat64 a, FFloat64 b)
        {
            return a._value < b._value ? true : false;
        }


        /// <summary>
        /// ＞=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(FFloat64 a, FFloat64 b)
        {
            return a._value >= b._value ? true : false;
        }


        /// <summary>
        /// ＜=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(FFloat64 a, FFloat64 b)
        {
            return a._value <= b._value ? true : false;
        }


        /// <summary>
        /// 加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator +(FFloat64 a, int b)
        {
            // The int is scaled to raw form before adding, so 1.5 + 2 gives 98304 + 131072 =
            // 229376 = 3.5.
            return new FFloat64() { _value = a._value + Math.ConvFixed64(b) };
        }


        /// <summary>
        /// 減算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator -(FFloat64 a, int b)
        {
            return new FFloat64() { _value = a._value - Math.ConvFixed64(b) };
        }


        /// <summary>
        /// 乗算
        /// 固定小数同志なので16ビット分シフトする
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator *(FFloat64 a, int b)
        {
            // Scaling b up and dividing by 65536 cancel, leaving a's raw value times b. For
            // example, 1.5 × 3 = 294912 = 4.5.
            return new FFloat64() { _value = a._value * Math.ConvFixed64(b) / (1 << 16) };
        }


        /// <summary>
        /// 除算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator /(FFloat64 a, int b)
        {
            // 3.0 / 2 gives (196608 << 16) / 131072 = 98304 = 1.5, and a divisor of 0 throws
            // DivideByZeroException.
            return new FFloat64() { _value = (a._value << 16) / Math.ConvFixed64(b) };
        }


        /// <summary>
        /// 加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator +(int a, FFloat64 b)
        {
            return new FFloat64() { _value = Math.ConvFixed64(a) + b._value };
        }


        /// <summary>
        /// 減算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator -(int a, FFloat64 b)
        {
            // Order matters: the int minus the fixed-point value, so 2 - 0.5 gives 131072 - 32768
            // = 98304 = 1.5.
            return new FFloat64() { _value = Math.ConvFixed64(a) - b._value };
        }


        /// <summary>
        /// 乗算
        /// 固定小数同志なので16ビット分シフトする
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator *(int a, FFloat64 b)
        {
            return new FFloat64() { _value = Math.ConvFixed64(a) * b._value / (1 << 16) };
        }


        /// <summary>
        /// 除算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator /(int a, FFloat64 b)
        {
            // 1 / 0.5 gives (65536 << 16) / 32768 = 131072 = 2.0.
            return new FFloat64() { _value = (Math.ConvFixed64(a) << 16) / b._value };
        }


        /// <summary>
        /// 32ビット浮動小数の加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator +(FFloat64 a, FFloat32 b)
        {
            // The FFloat32 operand enters the raw arithmetic through its To64Value result, and the
            // other mixed overloads below do the same.
            return new FFloat64() { _value = a._value + b.To64Value() };
        }


        /// <summary>
        /// 32ビット浮動小数との加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator +(FFloat32 a, FFloat64 b)
        {
            return new FFloat64() { _value = a.To64Value() + b._value };
        }


        /// <summary>
        /// 32ビット浮動小数の減算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator -(FFloat64 a, FFloat32 b)
        {
            return new FFloat64() { _value = a._value - b.To64Value() };
        }


        /// <summary>
        /// 32ビット浮動小数との減算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator -(FFloat32 a, FFloat64 b)
        {
            return new FFloat64() { _value = a.To64Value() - b._value };
        }


        /// <summary>
        /// 32ビット浮動小数の乗算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator *(FFloat64 a, FFloat32 b)
        {
            // Same scaling rule as the FFloat64 product: the raw product is divided by 65536,
            // truncating toward zero.
            return new FFloat64() { _value = a._value * b.To64Value() / (1 << 16) };
        }


        /// <summary>
        /// 32ビット浮動小数との乗算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator *(FFloat32 a, FFloat64 b)
        {
            return new FFloat64() { _value = a.To64Value() * b._value / (1 << 16) };
        }


        /// <summary>
        /// 32ビット浮動小数の除算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator /(FFloat64 a, FFloat32 b)
        {
            // Same pre-shift as the FFloat64 quotient, with To64Value as the divisor, so a zero
            // divisor throws as well.
            return new FFloat64() { _value = (a._value << 16) / b.To64Value() };
        }


        /// <summary>
        /// 32ビット浮動小数との除算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static FFloat64 operator /(FFloat32 a, FFloat64 b)
        {
            return new FFloat64() { _value = (a.To64Value() << 16) / b._value };
        }


        /// <summary>
        /// 整数との==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(FFloat64 a, int b)
        {
            // The int is scaled rather than the fraction dropped, so 1.0 == 1 is true and 1.5 == 1
            // is false.
            return a._value == Math.ConvFixed64(b);
        }


        /// <summary>
        /// 整数との ！=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(FFloat64 a, int b)
        {
            return !(a == b);
        }


        /// <summary>
        /// 整数との大なり＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(FFloat64 a, int b)
        {
            // 1.5 > 1 is true because 98304 is greater than 65536; the fraction is never truncated
            // before comparing.
            return a._value > Math.ConvFixed64(b) ? true : false;
        }


        /// <summary>
        /// 整数との小なり
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(FFloat64 a, int b)
        {
            return a._value < Math.ConvFixed64(b) ? true : false;
        }


        /// <summary>
        /// 整数との大なりイコール＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(FFloat64 a, int b)
        {
            return a._value >= Math.ConvFixed64(b) ? true : false;
        }


        /// <summary>
        /// 整数との小なりイコール
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(FFloat64 a, int b)
        {
            return a._value <= Math.ConvFixed64(b) ? true : false;
        }


        /// <summary>
        /// 整数との==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(int a, FFloat64 b)
        {
            // Mirror of the FFloat64-first overload, with the operands swapped.
            return Math.ConvFixed64(a) == b._value;
        }


        /// <summary>
        /// 整数との ！=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(int a, FFloat64 b)
        {
            return !(a == b);
        }


        /// <summary>
        /// 大なり
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(int a, FFloat64 b)
        {
            return Math.ConvFixed64(a) > b._value ? true : false;
        }


        /// <summary>
        /// 小なり
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(int a, FFloat64 b)
        {
            return Math.ConvFixed64(a) < b._value ? true : false;
        }


        /// <summary>
        /// 大なりイコール
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(int a, FFloat64 b)
        {
            return Math.ConvFixed64(a) >= b._value ? true : false;
        }


        /// <summary>
        /// 小なりイコール
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(int a, FFloat64 b)
        {
            return Math.ConvFixed64(a) <= b._value ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数の==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(FFloat64 a, FFloat32 b)
        {
            // Exact raw equality against the FFloat32's To64Value result.
            return a._value == b.To64Value();
        }


        /// <summary>
        /// 32ビット浮動小数との==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(FFloat32 a, FFloat64 b)
        {
            return a.To64Value() == b._value;
        }


        /// <summary>
        /// 32ビット浮動小数の ！=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(FFloat64 a, FFloat32 b)
        {
            return !(a == b);
        }


        /// <summary>
        /// 32ビット浮動小数の ！=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(FFloat32 a, FFloat64 b)
        {
            return !(a == b);
        }


        /// <summary>
        /// 32ビット浮動小数の大なり＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(FFloat64 a, FFloat32 b)
        {
            return a._value > b.To64Value() ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数との大なり＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(FFloat32 a, FFloat64 b)
        {
            return a.To64Value() > b._value ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数の小なり
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(FFloat64 a, FFloat32 b)
        {
            return a._value < b.To64Value() ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数との小なり
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(FFloat32 a, FFloat64 b)
        {
            return a.To64Value() < b._value ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数の大なりイコール＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(FFloat64 a, FFloat32 b)
        {
            return a._value >= b.To64Value() ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数との大なりイコール＞
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(FFloat32 a, FFloat64 b)
        {
            return a.To64Value() >= b._value ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数の小なりイコール
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(FFloat64 a, FFloat32 b)
        {
            return a._value <= b.To64Value() ? true : false;
        }


        /// <summary>
        /// 32ビット浮動小数との小なりイコール
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(FFloat32 a, FFloat64 b)
        {
            return a.To64Value() <= b._value ? true : false;
        }




        /// <summary>
        /// 整数からの暗黙的キャスト
        /// </summary>
        public static implicit operator FFloat64(int val)
        {
            // Lets an int be used wherever an FFloat64 parameter is expected, scaled by the int
            // constructor.
            return new FFloat64(val);
        }


        /// <summary>
        /// 暗黙的キャスト
        /// 32ビットへ変換
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static implicit operator FFloat32(FFloat64 val)
        {
            FFloat32 ans = new FFloat32();

            // The raw 64-bit value is handed to Set64Value unchanged.
            ans.Set64Value(val._value);
           
            return ans;
        }


        /// <summary>
        /// Floatで数値を参照
        /// 小数点以下の情報が消える可能性があるので注意
        /// </summary>
        public float FloatValue
        {
            get
            {
                // 98304 / 65536 = 1.5. Large raw values lose their low bits because a float keeps
                // only 24 significant bits.
                return _value / 65536.0f;
            }

            set
            {
                // Rounds to the nearest raw step, so 0.1f × 65536 = 6553.6 stores 6554.
                _value = (long)UnityEngine.Mathf.Round(value * 65536);
            }
        }


        public int IntValue
        {
            get
            {
                // The arithmetic shift floors: 1.5 gives 1 and -1.5 gives -2.
                return (int)(_value >> 16);
            }
            set
            {
                // The long literal makes the multiply 64-bit, so 40000 becomes 2621440000 without
                // passing through int.
                _value = value * 65536L;
            }
        }
    }
}
