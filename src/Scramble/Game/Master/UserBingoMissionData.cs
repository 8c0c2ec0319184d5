/*
 * Holds a user's bingo mission record: its id, its status and its open and close times, keyed by
 * the mission id. GetUserData takes the first entry of the pooled list as the user's record, and
 * IsMatch supports filtering by the "bingo_mission_id" key only.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>ユーザービンゴミッション情報</summary>
	[System.Serializable]
	public class UserBingoMissionData : AbstractData
	{
		/// <summary>ビンゴミッションのID</summary>
		[SerializeField]public int bingo_mission_id;

        /// <summary>ステータス</summary>
        [SerializeField] public string status;

		/// <summary>有効期限開始</summary>
		[SerializeField]public long opened_at;

		/// <summary>有効期限終了</summary>
		[SerializeField]public long closed_at;
		
		public override string PrimaryKey
		{
			get
			{
				return this.bingo_mission_id.ToString();
			}
		}

		/// <summary>ユーザーデータを取得</summary>
		/// <returns>ユーザーデータ</returns>
		public static UserBingoMissionData GetUserData()
		{
			ServerDataPool pool = ServerDataPool.Instance;

			// Takes the entry at index 0 as the user's record; the "as" cast gives null if that
			// entry is not a UserBingoMissionData.
			UserBingoMissionData data = pool.GetList(ServerDataPool.eDataType.UserBingoMissionData).GetAtIdx(0) as UserBingoMissionData;

			return data;
		}

		/// <summary>指定された検索キーワードが一致するか</summary>
		/// <param name="searchObject">検索キーワード</param>
		/// <param name="obj">検索キーワード</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool success = false;
			
			switch (searchObject)
			{
			case "bingo_mission_id":
				// obj must be a boxed int or the cast throws; any other key returns false.
				success = (((int)obj) == this.bingo_mission_id) ? true : false;
				break;
			}

			return success;
		}
	}	
}
