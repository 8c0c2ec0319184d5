/*
 * Replaces the pooled user title list with the titles from the reply, clearing it first so old
 * entries do not remain.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTitleResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserTitleData[] user_titles;

		public override void Execute()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserTitleData);
			ServerDataPool.Instance.AddData( ServerDataPool.eDataType.UserTitleData, user_titles );
		}
	}
}
