/*
 * Extension methods for byte arrays. They cover repeating-key XOR masking (into a copy or in
 * place), hex dumps, slicing, MD5 and SHA-1 digests, and element-wise comparison.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Norberex.Util
{
    public static class ByteUtil
    {
        /// <summary>
        /// Each byte is XORed with the mask byte at i modulo the mask length. With 5 bytes and a
        /// 2-byte mask, the mask indices are 0,1,0,1,0. Applying the same mask again restores the
        /// input. An empty mask throws DivideByZeroException when src is non-empty.
        /// </summary>
        public static byte[] GetMaskedBytes(this byte[] src, byte[] mask)
        {
            int length = src.Length;
            int maskLength = mask.Length;

            byte[] result = new byte[length];
            for (int i = 0; i < length; ++i)
            {
                result[i] = (byte)(src[i] ^ mask[i % maskLength]);
            }

            return result;
        }

        /// <summary>
        /// This overwrites src itself and returns the same array, so every reference to it sees the
        /// masked bytes.
        /// </summary>
        public static byte[] GetMaskedBytesNonAlloc(this byte[] src, byte[] mask)
        {
            int length = src.Length;
            int maskLength = mask.Length;

            for (int i = 0; i < length; ++i)
            {
                src[i] = (byte)(src[i] ^ mask[i % maskLength]);
            }

            return src;
        }

        /// <summary>
        /// Each byte is written as two uppercase hex digits followed by the splitter, including
        /// after the last byte: {0x0A, 0xFF} gives "0A,FF,". The capacity matches this output
        /// length exactly.
        /// </summary>
        public static string DumpString(this byte[] bytes, string splitter = ",")
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(bytes.Length * (2 + splitter.Length));
            for (int i = 0; i < bytes.Length; ++i)
            {
                builder.Append(bytes[i].ToString("X2"));
                builder.Append(splitter);
            }
            return builder.ToString();
        }

        public static byte[] SubBytes(this byte[] bytes, int start, int length = -1)
        {
            if (length < 0 || bytes.Length - start < length)
            {
                // A negative length, or one past the end, is clamped to the rest of the array.
                // With 10 bytes, start 4 and length 20, the result has 6 bytes. start itself is
                // not checked, so Array.Copy throws when it is out of range.
                length = bytes.Length - start; //length over
            }
            byte[] subBytes = new byte[length];
            System.Array.Copy(bytes, start, subBytes, 0, length);
            return subBytes;
        }

        public static byte[] ToMD5(this byte[] bytes)
        {
            // A new MD5 instance is created on each call, and the 16-byte digest is returned.
            return MD5.Create().ComputeHash(bytes);
        }

        public static byte[] ToSha1(this byte[] bytes)
        {
            return SHA1.Create().ComputeHash(bytes);
        }

        public static bool IsSameBytes(this byte[] bytes, byte[] target)
        {
            // Arrays of different lengths are unequal without a byte scan. Otherwise the first
            // differing byte returns false.
            if (bytes.Length != target.Length)
            {
                return false;
            }
            for (int i = 0; i < bytes.Length; ++i)
            {
                if (bytes[i] != target[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
