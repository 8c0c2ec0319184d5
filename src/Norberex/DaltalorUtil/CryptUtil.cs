/*
 * Wraps native encrypt and decrypt entry points from the Dll001 library. It pins managed byte
 * arrays into pointers, copies the native output buffer into a new managed array, and then hands
 * the buffer back with NativeReleaseResult. One shared key is kept statically in two forms, a
 * string and its UTF-8 bytes, and is used whenever a caller passes no key. Two flags make a call
 * pass a null key instead: one applies only to the next Encrypt, the other applies to every
 * Decrypt until it is cleared. All of this state is static, so every caller shares it.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;

namespace Norberex.DaltalorUtil
{
    public class CryptUtil
    {

        //Double Security--------------------------------

        private enum AlgorithmResultCode : int
        {
            E_ALGO_RESULT_SUCCESS = 0,
            E_ALGO_RESULT_OUT_OF_MEMORY = 1,
            E_ALGO_RESULT_ERROR = 2,
            E_ALGO_RESULT_BROKEN = 3,
            E_ALGO_RESULT_INVALID_VERSION = 4,
            E_ALGO_RESULT_INVALID_ARGS = 5,
            E_ALGO_RESULT_NOTSET = 6,
            E_ALGO_RESULT_NOTSET2 = 7,
            E_ALGO_RESULT_NOTSET_START = 8,
            E_ALGO_RESULT_NOTSET_AES = 9,
            E_ALGO_RESULT_NOTSET_BF = 10,
            E_ALGO_RESULT_NOTSET_CAM = 11,
            E_ALGO_RESULT_NOTSET_TF = 12,
            E_ALGO_RESULT_NOTSET_CAST = 13,
            E_ALGO_RESULT_NOTSET_IDEA = 14,
            E_ALGO_RESULT_NOTSET_MARS = 15,
            E_ALGO_RESULT_NOTSET_SEED = 16,
            E_ALGO_RESULT_NOTSET_SERPENT = 17,
        }

        /// <summary>
        /// Passed by ref to native code, so its field order and types must match the native struct.
        /// The native call fills m_data and m_size with its output buffer.
        /// </summary>
        struct AlgorithmResult
        {
            public IntPtr m_data;             //出力先のアドレス
            public Int32 m_size;             //出力の最大バイト数
            public AlgorithmResultCode m_resultCode;
            /// <summary>
            /// Clears the pointer and size and sets the code to NOTSET before each native call.
            /// </summary>
            public void reset()
            {
                m_data = new IntPtr(); m_size = 0; m_resultCode = AlgorithmResultCode.E_ALGO_RESULT_NOTSET;
            }
        };

        private static string m_keyString = null;
        //----------------------------------

        [DllImport("Dll001", EntryPoint = "mhyrebyhng")]
        private static extern unsafe bool NativeEncrypt(Byte[] data, int dataSize, ref AlgorithmResult result, Byte* securityKey);

        [DllImport("Dll001", EntryPoint = "rejykjprtewr")]
        private static extern unsafe bool NativeDecrypt(Byte* data, int postDataSize, ref AlgorithmResult result, Byte* securityKey);

        [DllImport("Dll001", EntryPoint = "awebt4hbik")]
        private static extern void NativeReleaseResult(ref AlgorithmResult result);


        [DllImport("Dll001", EntryPoint = "i7neerwra4")]
        private static extern unsafe bool NativeProcessA(Byte* postData, int postSize);

        [DllImport("Dll001", EntryPoint = "fghstyh6uh77")]
        private static extern unsafe bool NativeProcessB(Byte* postData, int postSize);
        //--------------------------------------

        public static string KeyString
        {
            get { return m_keyString; }
            // Setting the string also rebuilds the byte form as UTF-8; null clears both forms.
            set
            {
                m_keyString = value;
                if (value == null)
                {
                    m_keyBytes = null;
                }
                else
                {
                    m_keyBytes = StringToBytes(m_keyString);
                }
            }
        }
        public static byte[] KeyBytes
        {
            get { return m_keyBytes; }
            // Decodes the bytes back into the string form as UTF-8, so bytes that are not valid
            // UTF-8 do not round-trip exactly.
            set
            {
                m_keyBytes = value;
                m_keyString = BytesToString(m_keyBytes);
            }
        }
        private static byte[] m_keyBytes;

        /// <summary>
        /// The encrypt flag clears itself on the next Encrypt call. The decrypt flag stays set
        /// until SetSkipDecryptKey(false).
        /// </summary>
        private static bool m_skipEncryptKey = false;
        private static bool m_skipDecryptKey = false;

        //Double Security
        public static void SkipNextEncryptKey()
        {
            m_skipEncryptKey = true;
        }

        //Double Security
        public static void SetSkipDecryptKey(bool skip)
        {
            m_skipDecryptKey = skip;
        }

        /// <summary>
        /// A null passSeed falls back to KeyBytes. Example: after SkipNextEncryptKey, the first
        /// Encrypt sends a null key and the second uses the default again. Returns a fresh copy of
        /// the native output, or null when the native call returns false.
        /// </summary>
        public static unsafe byte[] Encrypt(byte[] src, byte[] passSeed=null)
        {
            if (passSeed == null)
            {
                passSeed = KeyBytes;
            }

            //Double Security
            if (m_skipEncryptKey)
            {
                m_skipEncryptKey = false;
                passSeed = null;
            }

            byte[] resultBytes = null;

            bool retVal = false;
            AlgorithmResult result;
            result = new AlgorithmResult();
            result.reset();
            // Pinning a null array gives a null pointer, so a missing key reaches the native side
            // as null.
            fixed (byte* passSeedP = passSeed)
            {
                retVal = NativeEncrypt(src, src.Length, ref result, passSeedP);
            }

            if (!retVal)
            {
                return null;
            }

            // The copy must finish before NativeReleaseResult is given the result that owns
            // m_data.
            resultBytes = new byte[result.m_size];
            Marshal.Copy(result.m_data, resultBytes, 0, result.m_size);
            NativeReleaseResult(ref result);

            return resultBytes;

        }

        /// <summary>
        /// Same contract as Encrypt, except that a failure also logs the native result code.
        /// </summary>
        public static unsafe byte[] Decrypt(byte[] src, byte[] passSeed = null)
        {
            if (passSeed == null)
            {
                passSeed = KeyBytes;
            }

            //Double Security
            if (m_skipDecryptKey)
            {
                passSeed = null;
            }

            byte[] resultBytes = null;

            bool retVal = false;
            AlgorithmResult result;
            result = new AlgorithmResult();
            result.reset();
            // src.Length is read inside this block, so a null src throws NullReferenceException
            // before the native call.
            fixed(byte* srcP = src, passSeedP = passSeed)
            {
                retVal = NativeDecrypt(srcP, src.Length, ref result, passSeedP);
            }
            if (!retVal)
            {
                // The log carries only "D:" and the numeric result code.
                Debug.LogError("D:"+(int)result.m_resultCode);
                return null;
            }
            resultBytes = new byte[result.m_size];
            Marshal.Copy(result.m_data, resultBytes, 0, result.m_size);

            NativeReleaseResult(ref result);
            return resultBytes;

        }

        /// <summary>
        /// These helpers map null to null and otherwise use UTF-8, the same encoding as the
        /// KeyString and KeyBytes setters.
        /// </summary>
        public static byte[] StringToBytes(string str)
        {
            if (str == null)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetBytes(str);
        }
        public static string BytesToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}
