/*
 * Replaces the cached user icons with the list from the reply.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	[System.Serializable]
	public class UserIconResponse : AbstractApiResponse
	{
	
		[SerializeField]
		public UserIconData[] user_icons;
		
		public override void Execute()
		{
			// The clear comes before the add, so icons from an earlier reply are not kept.
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserIconData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserIconData, user_icons);
		}
	}
}
