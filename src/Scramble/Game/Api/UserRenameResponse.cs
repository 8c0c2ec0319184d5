/*
 * Stores the renamed user record from the reply in the server data pool, without clearing it
 * first.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	
	[System.Serializable]
	public class UserRenameResponse : AbstractApiResponse
	{

		[SerializeField]
		public UserData user;
		
		public override void Execute()
		{
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, user);
		}
	}
}
