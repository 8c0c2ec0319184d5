using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ログイン報酬マスタ
	/// ログイン報酬テーブルマスタの情報を保つためのクラス
	/// ステップ受け取りに必要な内容が入っている
	/// </summary>
	[Serializable]
	public class LoginRewardMasterData : AbstractData
	{
		/// <summary>
		/// ログインボーナステーブルモジュール内でのユニークなID
		/// </summary>
		[SerializeField]
		public int id;

		/// <summary>
		/// ログイン報酬テーブルIDのモジュール内でのID
		/// ステップ受け取り対象ステップを指定する
		/// </summary>
		[SerializeField]
		public int login_reward_table_id;

		/// <summary>
		/// ステップ到達数 ログインボーナス受け取り対象ステップを指定する
		/// </summary>
		[SerializeField]
		public int count;

		/// <summary>
		/// 報酬ID１ 報酬テーブルモジュールID
		/// </summary>
		[SerializeField]
		public int reward_id1;
		/// <summary>
		/// 報酬ID２
		/// </summary>
		[SerializeField]
		public int reward_id2;
		/// <summary>
		/// 報酬ID３
		/// </summary>
		[SerializeField]
		public int reward_id3;
		/// <summary>
		/// 報酬ID４
		/// </summary>
		[SerializeField]
		public int reward_id4;
		/// <summary>
		/// 報酬ID５
		/// </summary>
		[SerializeField]
		public int reward_id5;

        public override bool IsMatch(string searchObject, object obj)
        {
            // Only "login_reward_table_id" is matched, and it needs a boxed int. Any other key
            // returns false.
            bool isMatch = false;
            switch (searchObject)
            {
                case "login_reward_table_id":
                    isMatch = ((int)obj == this.login_reward_table_id) ? true : false;
                    break;
            }
            return isMatch;
        }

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
    }
}
