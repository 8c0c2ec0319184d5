/*
 * Stores the session id and shared key from the bridge reply in ServerDataPool as a one-element
 * DALTALORSessionData array, then sets CryptUtil.KeyString to the same key. Execute does not call
 * base.Execute(), and it does not clear that pool type before adding.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class DALTALORBridgeSessionResponse : AbstractApiResponse
	{
		[SerializeField] private string nativeSessionId;
		[SerializeField] private string sharedSecurityKey;

        public override void Execute()
        {
			DALTALORSessionData nativeSessionData = new DALTALORSessionData();
			nativeSessionData.nativeSessionId = nativeSessionId;
			nativeSessionData.sharedSecurityKey = sharedSecurityKey;

			DALTALORSessionData[] tmpList = new DALTALORSessionData[] { nativeSessionData };
			// SQEXセッション情報
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.DALTALORSessionData, tmpList);

            // 生成したセッションをSqexUtilに渡す
            Norberex.DaltalorUtil.CryptUtil.KeyString = sharedSecurityKey;
        }
	}

}
//EOF
