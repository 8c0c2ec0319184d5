/*
 * Default creator for WWWFactory. It builds a WWW from a URL, body and headers, accepts null
 * headers and makes sure the local master version and login time headers are set.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Norberex.BaseSystem.Http.WWWDefault
{
    public class WWWCreator : WWWFactory.AbstractCreator
    {
        public override WWW Create(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (null == headers)
            {
                headers = new Dictionary<string, string>();
            }
            headers[Apis.LOCAL_MASTER_VERSION_KEY] = Apis.LOCAL_MASTER_VERSION;
            headers[Apis.USER_LOGIN_TIME_KEY] = Apis.USER_LOGIN_TIME;

            var www = new WWW(url, postData, headers);

            return www;
        }
    }
}
