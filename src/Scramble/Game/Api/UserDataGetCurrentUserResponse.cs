/*
 * Stores the user record from a get-current-user reply in the shared server data pool.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	


	[System.Serializable]
	public class UserDataGetCurrentUserResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserData user;

		public override void Execute()
		{
			base.Execute();
			// Uses the AddData overload that takes no data-type argument, after the base handling
			// has run.
			ServerDataPool.Instance.AddData(user);
		}
	}
}
