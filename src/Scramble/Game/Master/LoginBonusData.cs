/*
 * Player's progress on one login bonus: which bonus it is, the current step count and whether the
 * step was claimed. It is keyed by login_bonus_id, and its static helpers read from
 * ServerDataPool's UserLoginBonusData list. Priority is not stored here but read from the matching
 * LoginBonusMasterData on each access.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ログインボーナスデータ
	/// ログインボーナスサーバの情報を保つためのクラス
	/// モジュール内には静的な情報になるためサーバのログインボーナスデータが取って来れるまでは空扱い
	/// 受け取りフラグはここが元になるため、実際の情報を保持する物になる
	/// </summary>
	[Serializable]
	public class LoginBonusData : AbstractData
	{
		/// <summary>
		/// ログインボーナステーブルモジュール内でのID
		/// </summary>
		[SerializeField]
		public int login_bonus_id;

		/// <summary>
		/// 現在のステップ数
		/// </summary>
		[SerializeField]
		public int count;

		/// <summary>
		/// ステップ受け取り操作を行ったか
		/// </summary>
		[SerializeField]
		public bool is_gain;

        /// <summary>
        /// 共通して併用する独自の優先度情報
        /// </summary>
        public int Priority
        {
            get {
                // Scans all masters for the one whose id equals login_bonus_id; if none matches,
                // FirstOrDefault gives null and reading priority throws, so a master row must
                // exist.
                return ((LoginBonusMasterData[]) LoginBonusMasterData.GetDataAll())
                    .FirstOrDefault(x => x.id == login_bonus_id).priority;
            }
        }

		/// <summary>
		/// 一意を表すキー文字列を返します。
		/// </summary>
		/// <value></value>
		public override string PrimaryKey
		{
			get
			{
				return login_bonus_id.ToString();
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

			switch (searchObject)
			{
				case "login_bonus_id":
                    // Only "login_bonus_id" is recognised, with obj as a string such as "1000";
                    // other options give false.
                    return ((string)obj == this.PrimaryKey);
				default:
					return false;
			}
		}


        #region == StaticFunctions ==
        /// <summary>
        /// 全データ取得
        /// </summary>
        /// <returns></returns>
        public static LoginBonusData[] GetDataAll()
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            LoginBonusData[] datas = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserLoginBonusData).GetDataAll<LoginBonusData>();

            return datas;
        }
        
        /// <summary>
        /// 通常ログインボーナステーブル情報取得
        /// </summary>
        /// <returns></returns>
        public static LoginBonusData GetNormalLoginBonusData()
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            // Looks up the entry under the fixed key 1000 in string form; the as cast gives null
            // if the item is not a LoginBonusData.
            LoginBonusData loginBonus = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserLoginBonusData).Search(1000.ToString()) as LoginBonusData;
            
            return loginBonus;
        }
        /// <summary>
        /// IDを指定して情報を取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LoginBonusData GetWithId(int id)
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            LoginBonusData loginBonus = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserLoginBonusData).Search(id.ToString()) as LoginBonusData;
            
            return loginBonus;     

        }
        #endregion
    }
}
