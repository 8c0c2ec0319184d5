/*
 * Creates WWW requests and reads their responses through pluggable creator and parser objects.
 * Create stamps each request with the current one-time token, app version, master version and
 * login time, plus a Data-Hash of the body when hash checking is on. UpdateOneTimeToken, run on
 * finished responses, stores the next token and tracks the file version. ParseBytesToString
 * verifies a response's Data-Hash using the salt captured at the last hash-checked Create. All
 * state is static, so every request shares one token.
 */
using System;
using System.Collections.Generic;

using Norberex.Util;

namespace Norberex.BaseSystem.Http
{
    /// <summary>
    /// WWWクラスの生成を行うユーティリティークラス
    /// ジェネレーターパターンを使用しています
    /// </summary>
    public static class WWWFactory
    {
        /// <summary>
        /// While null, Create returns null without building anything.
        /// </summary>
        public static Http.WWWFactory.AbstractCreator creator
        {
            get;
            set;
        }

        /// <summary>
        /// While null, ParseBytesToString returns null and still reports the hash as valid.
        /// </summary>
        public static Http.WWWFactory.AbstractParser parser
        {
            get;
            set;
        }

        public static UnityEngine.WWW Create(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (null == creator)
            {
                return null;
            }

            if (null == headers)
            {
                headers = new Dictionary<string, string>();
            }

            headers[ONE_TIME_TOKEN_NAME] = m_oneTimeToken;
            headers[APPLICATION_VERSION] = UnityEngine.Application.version;
			// ローカルマスターバージョン.
			headers[Apis.LOCAL_MASTER_VERSION_KEY] = Apis.LOCAL_MASTER_VERSION;
			// ログイン時間.
			headers[Apis.USER_LOGIN_TIME_KEY] = Apis.USER_LOGIN_TIME;

            if (isHashCheck)
            {
                // The token sent now becomes the salt for this body's hash and for verifying later
                // responses. UpdateOneTimeToken may replace m_oneTimeToken before the response is
                // parsed, but it never touches m_oneTimeSalt.
                m_oneTimeSalt = m_oneTimeToken;
                // Hashes the UTF-8 text of the body with CreateHash.
                headers[DATA_HASH] = CreateHash(StringUtil.ArrayToUtf8(postData));
            }

            var www = creator.Create(url, postData, headers);

            return www;
        }

        /// <summary>
        /// Returns the body only when the hash check passes or is off, and null otherwise, so a
        /// hash failure looks the same as a missing parser.
        /// </summary>
        public static string ParseBytesToString(this UnityEngine.WWW www)
        {
            bool isValidHash;
            var str = ParseBytesToString(www, out isValidHash);

            if (isValidHash)
            {
                return str;
            }

            return null;
        }

        public static string ParseBytesToString(this UnityEngine.WWW www, out bool isValidHash)
        {
            isValidHash = true;

            if (null == parser)
            {
                return null;
            }

            var str = parser.ParseToString(www);

            if (isHashCheck)
            {
                // A missing Data-Hash header or a mismatch marks the hash invalid but still
                // returns the text; only the one-argument overload turns that into null.
                if (!www.responseHeaders.ContainsKey(DATA_HASH))
                {
                    isValidHash = false;
                    return str;
                }

                var answerHash = www.responseHeaders[DATA_HASH];
                var hash = CreateHash(str);

                if (answerHash != hash)
                {
                    isValidHash = false;
                    return str;
                }
            }
            return str;
        }

        /// <summary>
        /// Reads Access-Token and File-Version from the response headers; an absent header leaves
        /// the stored value as it is. Example: a first File-Version "a" sets isNewFileVersioin
        /// false, a later "b" sets it true, and another "b" sets it back to false.
        /// </summary>
        public static void UpdateOneTimeToken(this UnityEngine.WWW www)
        {
            var headers = www.responseHeaders;

            if (headers.ContainsKey(ONE_TIME_TOKEN_NAME))
            {
                m_oneTimeToken = headers[ONE_TIME_TOKEN_NAME];
            }

            if (headers.ContainsKey(FILE_VERSION))
            {
                var currentFileVersion = m_fileVersion;
                m_fileVersion = headers[FILE_VERSION];
                if (null == currentFileVersion)
                {
                    m_isNewFileVersion = false;
                }
                else
                {
                    m_isNewFileVersion = (currentFileVersion != m_fileVersion);
                }
            }
        }

        public static string fileVersion
        {
            get { return m_fileVersion; }
        }

        public static bool isNewFileVersioin
        {
            get { return m_isNewFileVersion; }
        }

        // 文字列ハッシュチェック
        public static bool isHashCheck
        {
            get { return m_isHashCheck; }
            set { m_isHashCheck = value; }
        }

        /// <summary>
        /// Concatenates the text, HASH_SALT and m_oneTimeSalt, hashes the UTF-8 bytes with SHA-1
        /// and returns Base64, so the 20 hash bytes give a 28-character string. A null salt adds
        /// nothing to the concatenation.
        /// </summary>
        private static string CreateHash(string str)
        {
            var salt = str + HASH_SALT + m_oneTimeSalt;
            var hash = StringUtil.ToBase64String(ByteUtil.ToSha1(StringUtil.Utf8ToArray(salt)));
            return hash;
        }

        /// <summary>
        /// Implementations such as WWWCreator construct the WWW from the header set Create has
        /// already completed.
        /// </summary>
        public abstract class AbstractCreator
        {
            public abstract UnityEngine.WWW Create(string url, byte[] postData, System.Collections.Generic.Dictionary<string, string> headers);
        }

        public abstract class AbstractParser
        {
            public abstract string ParseToString(UnityEngine.WWW www);
        }

        private const string ONE_TIME_TOKEN_NAME = "Access-Token";
        private const string APPLICATION_VERSION = "App-Version";
        private const string FILE_VERSION = "File-Version";
        private const string DATA_HASH = "Data-Hash";
        private const string HASH_SALT = "YOUR_HASH_SALT";

        // ファイルバージョン
        private static string m_fileVersion;

        // ファイルバージョンが更新されたかどうか
        private static bool m_isNewFileVersion;

        /// <summary>
        /// Token sent before any response has supplied one; it is the literal four-letter text, not
        /// a null reference.
        /// </summary>
        private static string m_oneTimeToken = "null";

        // 文字列ハッシュチェック用判定変数
        private static bool m_isHashCheck;

        /// <summary>
        /// Token captured at the last hash-checked Create; both request and response hashes use it.
        /// </summary>
        private static string m_oneTimeSalt;
    }
}
