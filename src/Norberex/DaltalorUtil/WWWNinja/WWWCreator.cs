/*
 * Builds outgoing WWW requests. It adds the local master version and user login time headers and
 * takes the shared security key from the first session entry in ServerDataPool, if there is one.
 * It encrypts the body with CryptUtil.Encrypt for every URL except the server-config and
 * native-session endpoints, whose bodies go out as given. The Content-Type is always set to
 * application/octet-stream.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using static Norberex.BaseSystem.Http.WWWFactory;
using Norberex.DaltalorUtil;
using Scramble.Lib.Api;
using Scramble.Lib;

using Scramble.Game.Master;

namespace Norberex.DaltalorUtil.WWWNinja
{
    public class WWWCreator : AbstractCreator
    {
        public override WWW Create(string url, byte[] postData, Dictionary<string, string> headers)
        {
            // A passed dictionary is changed in place, and any existing entries under these keys
            // are overwritten.
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }
            headers[Apis.LOCAL_MASTER_VERSION_KEY] = Apis.LOCAL_MASTER_VERSION;
            headers[Apis.USER_LOGIN_TIME_KEY] = Apis.USER_LOGIN_TIME;

            string securityKey = null;
            // With no session entry the key stays null, and Encrypt then falls back to the key
            // stored in CryptUtil.
            DALTALORSessionData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.DALTALORSessionData).GetAtIdx(0) as DALTALORSessionData;
            if (data != null)
            {
                securityKey = data.sharedSecurityKey;
            }

            byte[] requestPost; //リクエストボディ送信時の配列
            byte[] passBytes=null;//マスター送信時に暗号解読を解読する配列
            if (securityKey != null)
            {
                // ASCII encoding turns each non-ASCII character of the key into a '?' byte.
                passBytes = System.Text.Encoding.ASCII.GetBytes(securityKey);
            }

            // These URL tests must match the ones in WWWParser, so that responses from the same
            // endpoints are read without decryption.
            if (url.Contains("api/server_config/get_config") || url.Contains("/api_native_session"))
            {
                //暗号化しない
                requestPost = postData;
            }
            else
            {
                //暗号化する
                requestPost = CryptUtil.Encrypt(postData, passBytes);
            }

            headers["Content-Type"] = "application/octet-stream";
            return new WWW(url, requestPost, headers);
        }
    }
}
