/*
 * Serializable record of one lord material stack, keyed by id, plus static lookups over the
 * UserLordPowerUpMaterialData list in ServerDataPool. GetDataAll fetches every record from that
 * list. GetCommonMaterialData and GetDataWithLordID both call GetDataAll and return the first
 * record whose lord_material_id matches their target, or null.
 */
using UnityEngine;
using System.Linq;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserLordMaterialsData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int lord_material_id;
        [SerializeField]
        public int quantity;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserLordMaterialsData()
        {

        }

        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return id.ToString(); } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserLordMaterialsData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            // id and lord_material_id both unbox obj, so the caller must pass a boxed int for
            // either key; any other key returns false.
            switch( searchObject )
            {
                case "id":
                    return (int)obj == this.id;
                case "lord_material_id":
                    return (int)obj == this.lord_material_id;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the first stack in pool order whose lord_material_id equals 10000, or null when
        /// the pool holds none.
        /// </summary>
        public static UserLordMaterialsData GetCommonMaterialData ()
        {
            UserLordMaterialsData[] userLordMaterialAll = GetDataAll();
            UserLordMaterialsData data = userLordMaterialAll.FirstOrDefault( item => item.lord_material_id == 10000 );
            if ( data == null ) {
                return null;
            }
            return data;
        }
        
        public static UserLordMaterialsData GetDataWithLordID ( int lordId)
        {
            UserLordMaterialsData[] userLordMaterialAll = GetDataAll();
            // Translates the lord id to its power-up material master entry; user stacks are then
            // matched on that entry's id, not on the lord id.
            LordPowerUpMaterialsMasterData mataerialMaster = LordPowerUpMaterialsMasterData.GetMasterWithLordID( lordId );
            UserLordMaterialsData data = userLordMaterialAll.FirstOrDefault( item => item.lord_material_id == mataerialMaster.id );
            if ( data == null ) {
                return null;
            }
            return data;
        }

        /// <summary>
        /// Gets all of the data.
        /// </summary>
        /// <returns>The data all.</returns>
        public static UserLordMaterialsData[] GetDataAll()
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Reads the UserLordPowerUpMaterialData list, so records of this type must be stored
            // under that data type for any lookup here to find them.
            UserLordMaterialsData[] userLordDataAll = serverDataPool.GetList( ServerDataPool.eDataType.UserLordPowerUpMaterialData ).GetDataAll<UserLordMaterialsData>();
            return userLordDataAll;
        }
    }
}
