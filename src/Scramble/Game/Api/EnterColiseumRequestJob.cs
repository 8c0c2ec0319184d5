/*
 * Builds a JSON POST job for the enter-currency-battle path, whose serializable parameter holds
 * only the battle id; EnterColiseumResponse is its response type.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
[System.Serializable]
public class EnterColiseumRequestJob : AbstractApiRequestJob<EnterColiseumResponse>
{
	public EnterColiseumRequestJob(EnterColiseumRequestJob.ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) {}

	static string URL
	{
		get
		{
			return ServerURL.CreateApiURL("api/battles/enter_currency_battle");
		}
	}

	[System.Serializable]
	public class ReqParam : AbstractHttpJsonRequestParam
	{
		/// <summary>
		/// Private, but marked SerializeField so that Unity serializes it under this name.
		/// </summary>
		[SerializeField] int battle_id;
		public ReqParam(int _battle_id)
		{
			battle_id = _battle_id;
		}
	}
}
}
