/*
 * Replaces all pooled user icon data with the user_icons array from the response. Clearing first
 * drops icons stored by an earlier response.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Util;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GetUserIconsResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserIconData[] user_icons;
		
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.UserIconData);
			sd.AddData(ServerDataPool.eDataType.UserIconData, user_icons);
		}
	}
}
