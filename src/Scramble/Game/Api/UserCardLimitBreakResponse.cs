/*
 * Replaces the cached user cards and user materials with the lists returned by a limit-break call.
 */
namespace Scramble.Game.Api
{
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	


	[System.Serializable]
	public class UserCardLimitBreakResponse : AbstractApiResponse
	{
		[SerializeField]
		public UserCardData[] user_cards;

		[SerializeField]
		public UserMaterialData[] user_materials;

		public override void Execute()
		{
            // Each type is cleared before its add, so entries from earlier responses are not kept
            // next to these lists.
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserCardData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserMaterialData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserCardData, user_cards);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserMaterialData, user_materials);
        }
	}
}
