/*
 * Replaces all pooled user skin data with the user_skins array from the response. Clearing first
 * drops skins stored by an earlier response.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Util;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GetSkinsResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserSkinData[] user_skins;
		
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.UserSkinData);
			sd.AddData(ServerDataPool.eDataType.UserSkinData, user_skins);
		}
	}
}
