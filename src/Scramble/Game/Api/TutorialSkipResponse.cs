/*
 * Has no fields of its own. Execute only runs the base AbstractApiResponse behaviour and adds
 * nothing to the pool.
 */
using UnityEngine;
using System;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class TutorialSkipResponse : Scramble.Lib.Api.AbstractApiResponse {

		public TutorialSkipResponse()
			: base() {
		}

		public override void Execute() {
			base.Execute();
		}
	}
}
