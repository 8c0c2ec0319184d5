/*
 * Replaces all pooled user title data with the user_titles array from the response. Clearing first
 * drops titles stored by an earlier response.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Util;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GetUserTitlesResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserTitleData[] user_titles;
		
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.UserTitleData);
			sd.AddData(ServerDataPool.eDataType.UserTitleData, user_titles);
		}
	}
}
