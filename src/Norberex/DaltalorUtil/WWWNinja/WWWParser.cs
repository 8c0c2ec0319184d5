/*
 * Turns a WWW response into a string. Responses from the server-config and native-session
 * endpoints are returned as plain text. Every other response is decrypted with CryptUtil.Decrypt,
 * using the shared key from the first session entry or CryptUtil's stored key when there is none,
 * and then decoded as UTF-8.
 */
using System;
using UnityEngine;

using static Norberex.BaseSystem.Http.WWWFactory;
using Norberex.DaltalorUtil;
using Scramble.Lib.Api;
using Scramble.Lib;

using Scramble.Game.Master;

namespace Norberex.DaltalorUtil.WWWNinja
{
    public class WWWParser : AbstractParser
    {
        public override string ParseToString(WWW www)
        {
            // Same URL test as WWWCreator, so a request sent unencrypted has its response read
            // unencrypted.
            if (www.url.Contains("api/server_config/get_config") || www.url.Contains("/api_native_session"))
            {
                //暗号化な
                return www.text;
            }

            //暗号化
            string securityKey = null;
            // Fetched again for each response, so a key changed in the session entry takes effect
            // on the next parse.
            DALTALORSessionData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.DALTALORSessionData).GetAtIdx(0) as DALTALORSessionData;
            if (data != null)
            {
                securityKey = data.sharedSecurityKey;
            }

            byte[] passBytes = null;
            if (securityKey != null)
            {
                // ASCII here, as in WWWCreator, so both sides derive identical key bytes from the
                // same key string.
                passBytes = System.Text.Encoding.ASCII.GetBytes(securityKey);
            }

            // Null means decryption failed and Decrypt has logged the result code. Otherwise
            // the bytes are decoded as UTF-8.
            byte[] tmpBytes = CryptUtil.Decrypt(www.bytes, passBytes);

            string responseString = null;
            if (tmpBytes != null)
            {
                responseString = CryptUtil.BytesToString(tmpBytes);
                return responseString;
            }

            return null;
        }

    }
}
