using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserItemData : AbstractData
    {
        /// <summary>
        /// Also used as the primary key, so each item_id is expected to appear once in the list.
        /// </summary>
        [SerializeField]
        public int item_id;
        [SerializeField]
        public int quantity;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserItemData()
        {
        }

        /// <summary>
        /// Primary key.
        /// </summary>
        public override string PrimaryKey{ get{ return item_id.ToString(); } }

        /// <summary>
        /// Get Quantity With Item ID.
        /// </summary>
        /// <param name="itemId">Item_id.</param>
        /// <return>If not equal itemId of argument, return 0.</return>
        public static int GetQuantityWithItemId(int itemId)
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserItemData[] userItemDataAll = serverDataPool.GetList( ServerDataPool.eDataType.UserItemData ).GetDataAll<UserItemData>();
            UserItemData[] matchItemData = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(userItemDataAll, item => item.item_id == itemId));
            int quantity = matchItemData == null || matchItemData.Length == 0 ? 0 : matchItemData[0].quantity;
            return quantity;
        }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserItemData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            // Unknown search keys fall through and leave this false.
            bool result = false;

            switch( searchObject )
            {
                case "item_id":
                    // obj must be a boxed int. Any other type throws InvalidCastException.
                    result = (int)obj == this.item_id ? true : false;
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
