/*
 * Reply type for the trophy read request; its Execute stores nothing in the data pool.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class UserTrophyReadResponse : AbstractApiResponse
	{
		public override void Execute()
		{
		}
	}
}
