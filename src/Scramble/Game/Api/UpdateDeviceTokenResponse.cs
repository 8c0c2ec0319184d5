/*
 * Has no fields and an empty Execute, so a device-token reply changes nothing in the pool.
 */
using System;
using Norberex.BaseSystem;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateDeviceTokenResponse : Scramble.Lib.Api.AbstractApiResponse {

		public UpdateDeviceTokenResponse() : base() { 
		}

		public override void Execute() {
		
		}
	}
}
