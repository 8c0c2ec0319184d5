/*
 * Applies the reply to a gift claim. It replaces the cached received gifts, remaining gifts,
 * treasure boxes, user, cards and soul overflow data. It then merges any trophies the server
 * updated into the cached trophy list and recounts the completed missions. The pool must already
 * hold the trophy list for the merge to happen.
 */
namespace Scramble.Game.Api
{
	using System.Linq;
	using UnityEngine;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[System.Serializable]
	public class UserGiftReceivedResponse : AbstractApiResponse
	{
		[SerializeField]
		public TreasureBoxData[] received_gifts;

		[SerializeField]
		public UserGiftData user_gifts;

		[SerializeField]
		public UserData user;

		[SerializeField]
		public UserCardData[] user_cards;

		[SerializeField]
		public TrophyUserData[] updated_user_trophies;

		[SerializeField]
		public SoulOverflowData over_flow;

		public override void Execute()
		{
			ServerDataPool pool = ServerDataPool.Instance;
			// Every type is cleared before any add, so each one ends up with only what this reply
			// carried.
			pool.Clear(Lib.Api.ServerDataPool.eDataType.ReceivedGiftData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserGiftData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserTreasureGiftData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.UserCardData);
			pool.Clear(Lib.Api.ServerDataPool.eDataType.SoulOverflowData);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.ReceivedGiftData, received_gifts);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserGiftData, user_gifts.gifts);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserTreasureGiftData, user_gifts.treasure_boxes);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserData, user);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.UserCardData, user_cards);
			pool.AddData(Lib.Api.ServerDataPool.eDataType.SoulOverflowData, over_flow);

			// Runs after the pool refresh. It reads and rewrites only the trophy and mission-count
			// entries, which the clears above do not touch.
			UpdateTrophyData();
		}

		/// <summary>
		/// トロフィーの更新
		/// </summary>
		private void UpdateTrophyData()
		{

			// With no updated trophies there is nothing to merge, and the mission count is left
			// unchanged.
			if (updated_user_trophies == null || updated_user_trophies.Length == 0)
			{
				return;
			}

			// 現在のデータを取得
			ServerDataPool pool = ServerDataPool.Instance;
			TrophyUserData[] dataList = pool.GetList(ServerDataPool.eDataType.TrophyUserData).GetDataAll<TrophyUserData>();
			// If the pool has no trophies cached, the updates are neither stored nor counted.
			if (dataList == null || dataList.Length == 0)
			{
				return;
			}

			// The starting count comes from the current TrophyCompletedCountData and is only ever
			// raised below.
			int missionCount = TrophyCompletedCountData.GetMissionCount();

			// Starts as a copy of the cached trophies. Each updated trophy replaces its entry, and
			// trophies not yet in the cache are appended.
			System.Collections.Generic.List<TrophyUserData> deleteList = new System.Collections.Generic.List<TrophyUserData>();
			deleteList.AddRange(dataList);

			// For example, the cache holds trophy A, already clear, and trophy B, not clear, and
			// the count is 5. An update brings B as clear and a new trophy C as clear. B adds 1
			// and C adds 1, giving 7. A re-sent clear trophy adds nothing.
			foreach (TrophyUserData updatedData in updated_user_trophies)
			{
				// A trophy id not in the cache gives null, which counts as not yet clear.
				TrophyUserData deleteData = deleteList.FirstOrDefault<TrophyUserData>((TrophyUserData item) => item.trophy_id == updatedData.trophy_id);
				// ミッション達成数更新
				missionCount += ((deleteData == null || !deleteData.isClear) && updatedData.isClear) ? 1 : 0;
				// 更新前のデータを削除
				deleteList.Remove(deleteData);
				// 更新データを追加
				deleteList.Add(updatedData);
			}

			// データをクリアして再登録
			pool.Clear(ServerDataPool.eDataType.TrophyUserData);
			// The merged list replaces the cached one in full.
			pool.AddData(ServerDataPool.eDataType.TrophyUserData, deleteList.ToArray());
			
			// ミッション達成数データ更新
			TrophyCompletedCountData data = TrophyCompletedCountData.GetData();
			// The existing count object is edited and then stored again after its type is cleared.
			data.mission_count = missionCount;
			pool.Clear(ServerDataPool.eDataType.TrophyCompletedCountData);
			pool.AddData(ServerDataPool.eDataType.TrophyCompletedCountData, data);

		}
	}
}
