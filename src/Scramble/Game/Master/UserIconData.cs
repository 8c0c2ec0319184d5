/*
 * Tracks the user's icon records, each linking an id to an icon_id. The records are compared with
 * the IconMasterData list to find the icons the user does not have yet.
 */
namespace Scramble.Game.Master
{
    using System;
    using System.Linq;
    using Scramble.Lib.Api;
    using UnityEngine;

    /// <summary>
    /// ユーザーアイコンデータ
    /// </summary>
	[Serializable]
	public class UserIconData : AbstractData
	{
        [SerializeField] public int id;
        [SerializeField] public int user_id;
        [SerializeField] public int icon_id;

        #region constructor

        public UserIconData() { }

        /// <summary>
        /// 所持しているアイコンIDを返す
        /// </summary>
        /// <returns></returns>
        public static int[] GetHaveIconIDs()
        {
            UserIconData[] userIcons = null;
            userIcons = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserIconData).GetDataAll<UserIconData>();
            // Keeps the pool's record order and any duplicate icon_id values.
            return userIcons.Select(x => x.icon_id).ToArray();
        }

        /// <summary>
        /// 所持していないアイコンIDを返す
        /// </summary>
        /// <returns></returns>
        public static int[] GetNotHaveIconIDs()
        {
            IconMasterData[] icons = IconMasterData.GetMasterAll();
            int[] haveIds = GetHaveIconIDs();
            // Keeps master order; each master id is tested with a linear Contains over the owned
            // ids.
            int[] notHaveIDs = icons.Select(x => x.id).Where(id => !haveIds.Contains(id)).ToArray();
            return notHaveIDs;
        }

        #endregion

        #region public abstract function

        public override string PrimaryKey
		{
			get { return id.ToString(); }
		}
		#endregion
		
		#region impliment virtual functions

		/// <summary>
		/// Only "id" matches, comparing obj as a string with id.ToString(), so an int argument
		/// throws InvalidCastException.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;
			// 言語設定やマスターデータごとに変化する変数はSwitch-Caseをつかわない
			switch (searchObject)
			{
                case "id":
                    isMatch = ((string)obj == PrimaryKey ? true : false);
                    break;
			default: break;
			}
			return isMatch;
		}
		#endregion
    }
}
