/*
 * Execute passes the received authentication key to PhotonManager, together with the index from
 * ServerURL.GetPhotonAuthIndex. Nothing from this reply is stored in ServerDataPool.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using Scramble.Lib.Photon;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleGetAuthenticationKeyResponse : AbstractApiResponse
	{
		[SerializeField]public BattleAuthenticationParamData authentication_parameter;
		
		public override void Execute ()
		{
			PhotonManager.Instance.SetAuthKey(authentication_parameter.authentication_key, ServerURL.GetPhotonAuthIndex());
		}
	}
}
