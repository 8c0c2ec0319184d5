/*
 * Login bonus master row: title, description, priority, step limit, header image, navigation
 * targets, loop flag, and the open period stored as strings. StartDate and EndDate parse those
 * strings on each access. The static helpers read ServerDataPool's LoginBonusMaster list, and
 * LoginBonusData uses GetDataAll to find a bonus's priority.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ログインボーナスマスタ
	/// ログインボーナスサーバの情報を保つためのクラス
	/// モジュール内には静的な情報になるためサーバのログインボーナスデータが取って来れるまでは空扱い
	/// </summary>
	[Serializable]
	public class LoginBonusMasterData : AbstractData
	{
		/// <summary>
		/// ログインボーナステーブルモジュール内でのID
		/// </summary>
		[SerializeField]
		public int id;

		/// <summary>
		/// ログインボーナスのタイトル
		/// </summary>
		[SerializeField]
		public string title;

		/// <summary>
		/// ログインボーナスの説明
		/// </summary>
		[SerializeField]
		public string description;

		/// <summary>
		/// 優先度
		/// </summary>
		[SerializeField]
		public int priority;

		/// <summary>
		/// 配布最大数
		/// </summary>
		[SerializeField]
		public int max_count;

		[SerializeField]
		public string header_image_path;

        /// <summary>
        /// navigatorの遷移先
        /// 未指定の場合は無遷移
        /// </summary>
        [SerializeField]
        public string navigator_name;

		/// <summary>
		/// documentのbackground遷移先
		/// </summary>
		[SerializeField]
		public string background_name;

		/// <summary>
		/// ループするかどうかのフラグ
		/// </summary>
		[SerializeField]
		public bool is_loop;

		/// <summary>
		/// 開催開始時間
		/// </summary>
		[SerializeField]
		public string started_at;

		/// <summary>
		/// 開催終了時間
		/// </summary>
		[SerializeField]
		public string finished_at;

		/// <summary>
		/// 開催開始時間
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				// DateTime.Parse runs on every read and uses the current culture; a null string
				// throws ArgumentNullException and text that cannot be parsed throws
				// FormatException.
				return DateTime.Parse(started_at);
			}
		}

		/// <summary>
		/// 開催終了時間
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				return DateTime.Parse(finished_at);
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

			switch (searchObject)
			{
				case "id":
                    // Both options compare against id: "id" takes a string such as "7", while
                    // "login_bonus_id" takes a boxed int such as 7; the wrong type makes the cast
                    // throw.
                    return ((string)obj == this.PrimaryKey);
				case "login_bonus_id":
					return ((int)obj == this.id);
				default:
					return false;
			}
		}

        #region == StaticFunctions ==
        /// <summary>
        /// 全データ取得
        /// </summary>
        /// <returns></returns>
        public static LoginBonusMasterData[] GetDataAll()
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            // LoginBonusData.Priority scans this array with FirstOrDefault to read a bonus's
            // priority.
            LoginBonusMasterData[] datas = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.LoginBonusMaster).GetDataAll<LoginBonusMasterData>();

            return datas;
        }
        /// <summary>
        /// 通常ログインボーナス情報取得
        /// </summary>
        /// <returns></returns>
        public static LoginBonusMasterData GetNormalLoginBonusData()
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            // Uses the fixed key 1000, the same key LoginBonusData.GetNormalLoginBonusData uses
            // for the player's side.
            LoginBonusMasterData loginBonus = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.LoginBonusMaster).Search(1000.ToString()) as LoginBonusMasterData;
            
            return loginBonus;
        }        
        /// <summary>
        /// IDを指定して情報を取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LoginBonusMasterData GetWithId(int id)
        {
            Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
            // id is passed in decimal form to match PrimaryKey; the as cast yields null for a
            // result that is not a LoginBonusMasterData.
            LoginBonusMasterData loginBonus = serverDataPool.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.LoginBonusMaster).Search(id.ToString()) as LoginBonusMasterData;
            return loginBonus;

        }
		#endregion
    }
}
