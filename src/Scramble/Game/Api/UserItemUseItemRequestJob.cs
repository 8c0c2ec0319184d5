/*
 * Sends a JSON POST to use one item. It also attaches context read from the pooled
 * ArcanaRecoveryData: a type, a detail id and a treasure box id.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	public class UserItemUseItemRequestJob : AbstractApiRequestJob<UserItemUseItemResponse>
	{
		public UserItemUseItemRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) { }

		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/user_items/use_item"); }
		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			private int item_id;

			[SerializeField]
			private string type;

			[SerializeField]
			private int detail_id;

			[SerializeField]
			private int treasure_box_id;

			public ReqParam(int _item_id)
			{
				item_id = _item_id;
				// Only the first ArcanaRecoveryData entry is read. The cast uses as, so a missing
				// entry or one of another type falls to the else branch.
				ArcanaRecoveryData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArcanaRecoveryData).GetAtIdx(0) as ArcanaRecoveryData;
				if (data != null)
				{
					type = data.type;
					detail_id = data.detail_id;
					treasure_box_id = data.treasure_box_id;
				}
				else
				{
					// Without recovery data, the request still goes out with an empty type and
					// zero for both ids.
					type = string.Empty;
					detail_id = 0;
					treasure_box_id = 0;
				}
			}
		}
	}
}
