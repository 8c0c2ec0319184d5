using System;
using System.Linq;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ログインボーナス報酬テーブルマスタ
	/// ログインボーナスのステップごとの情報が入っている
	/// </summary>
	[Serializable]
	public class LoginBonusRewardTableMasterData : AbstractData
	{
		/// <summary>
		/// ログインボーナス報酬テーブルモジュール内でのユニークなID
		/// </summary>
		[SerializeField]
		public int id;

		/// <summary>
		/// ログインボーナスモジュール内でのID
		/// </summary>
		[SerializeField]
		public int login_bonus_id;

		/// <summary>
		/// ステップ数
		/// </summary>
		[SerializeField]
		public int count;

		/// <summary>
		/// 報酬ID1個目
		/// </summary>
		[SerializeField]
		public int reward_id1;
		/// <summary>
		/// 報酬ID2個目
		/// </summary>
		[SerializeField]
		public int reward_id2;
		/// <summary>
		/// 報酬ID3個目
		/// </summary>
		[SerializeField]
		public int reward_id3;
		/// <summary>
		/// 報酬ID4個目
		/// </summary>
		[SerializeField]
		public int reward_id4;
		/// <summary>
		/// 報酬ID5個目
		/// </summary>
		[SerializeField]
		public int reward_id5;

        /// <summary>
        /// 一意を表すキー文字列を返します。
        /// </summary>
        /// <value></value>
        public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		/// <summary>
		/// 一意を表すキーを指定したオブジェクトと比較します。
		/// </summary>
		/// <param name="searchObject"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;
			switch (searchObject)
			{
				case "id":
					// Both keys need a boxed int, otherwise the cast throws. Any other key never
					// matches.
					isMatch = ((int)obj == this.id) ? true : false;
					break;
				case "login_bonus_id":
					isMatch = ((int)obj == this.login_bonus_id) ? true : false;
					break;
			}
			return isMatch;
		}
		
		#region == StaticFunction ==
		/// <summary>
		/// モジュールIDからマスターを取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static LoginBonusRewardTableMasterData[] GetMasterWithID(int id)
		{
			ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
			LoginBonusRewardTableMasterData[] datas = serverDataPool.GetList(ServerDataPool.eDataType.LoginBonusTableMaster).GetDataAll<LoginBonusRewardTableMasterData>();
			// The rows keep pool order and are not sorted by count. The result is an empty array
			// when nothing matches.
			datas = datas.Where((x) => x.login_bonus_id == id).ToArray();
			return datas;
		}
		#endregion
	}
}
