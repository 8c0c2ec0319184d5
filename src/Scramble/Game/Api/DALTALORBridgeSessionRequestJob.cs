/*
 * Requests a bridge session by posting the device UUID, a device type and a native token to a URL
 * the caller supplies. The reply is handled here rather than passed on: the body is gunzipped when
 * the server says so, parsed as DALTALORBridgeSessionResponse and executed at once.
 */
using System;
using UnityEngine;

using Scramble.Lib.Api;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	public class DALTALORBridgeSessionRequestJob : AbstractApiRequestJob<DALTALORBridgeSessionResponse>
	{
		public DALTALORBridgeSessionRequestJob(string bridge_url, ReqParam param)
			: base(bridge_url, eRequestType.JSON_POST, null, param)
		{
		}

		[Serializable] public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] private string UUID;
			[SerializeField] private string deviceType;
			[SerializeField] private string nativeToken;
			public ReqParam(string _UUID, string _deviceType, string _nativeToken)
			{
				UUID = _UUID;
				deviceType = _deviceType;
				nativeToken = _nativeToken;
			}
		}

        internal override void OnReceiveResponce(System.Object obj)
        {
            WWW www = (WWW)obj;
            string text = string.Empty;

            string encoding = string.Empty;
            // If the header is missing, TryGetValue leaves encoding null and the plain-text branch
            // runs. The match below is exact, so a value such as "GZIP" also takes that branch.
            www.responseHeaders.TryGetValue("CONTENT-ENCODING", out encoding);
			if (encoding == "gzip")
			{
                var data = Ionic.Zlib.GZipStream.UncompressBuffer(www.bytes);
                text = System.Text.Encoding.UTF8.GetString(data);
			}
			else
			{
				text = WWWFactory.ParseBytesToString(www);
			}
			var response = JsonUtility.FromJson<DALTALORBridgeSessionResponse>(text);
			response.Execute();
        }

		public static int GetBridgeDeviceType()
		{
			// Always returns 2, since nothing between here and the return changes the value.
			int deviceType = 2;

			deviceType = 2;		// アンドロイド
			
			return deviceType;
		}
	}
}
//EOF
