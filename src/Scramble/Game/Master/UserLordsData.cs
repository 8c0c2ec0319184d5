/*
 * Serializable snapshot of the user's lords stored as a single entry, since PrimaryKey is always
 * "0". GetData pulls entry 0 from the UserLordData list in ServerDataPool. The instance members
 * then scan user_lords: by lord_id to find a given lord, by id to find the active one, and by id
 * again to replace an entry in place.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserLordsData : AbstractData
    {
        [SerializeField]
        public LordSetData[] user_lords;
        [SerializeField]
        public int[] lord_equipments;
        [SerializeField]
        public int active_user_lord_id;

        public UserLordsData()
        {
        }

        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return "0"; } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserLordsData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            bool result = false;

            switch( searchObject )
            {
                case "id":
                    // Compares a string against the fixed key "0", so only the string "0" matches;
                    // a non-string argument makes the cast throw.
                    return (string)obj == this.PrimaryKey;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets a data.
        /// </summary>
        /// <returns>The data.</returns>
        public static UserLordsData GetData()
        {
            UserLordsData userLordData = null;
            // Takes the entry at index 0, and 'as' yields null instead of throwing when that entry
            // is another type.
            userLordData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserLordData ).GetAtIdx( 0 ) as UserLordsData;
            return userLordData;
        }

        /// <summary>
        /// Linear scan that returns the first lord set whose lord_id equals lordId, or null if
        /// there is none. It compares lord_id, whereas ActiveLoadData and SetLoadData compare id.
        /// </summary>
        public LordSetData GetUserLoadData ( int lordId )
        {
            LordSetData targetLordData = null;
            for( int i=0; i<user_lords.Length; i++ )
            {
                if ( user_lords [i].lord_id == lordId ) {
                    targetLordData = user_lords [i];
                    break;
                }
            }
            return targetLordData;
        }

        /// <summary>
        /// Finds the set whose id equals active_user_lord_id and returns null when no set matches.
        /// </summary>
        public LordSetData ActiveLoadData {
            get {
                LordSetData targetLordData = null;
                for( int i=0; i<user_lords.Length; i++ )
                {
                    if ( active_user_lord_id == user_lords [i].id ) {
                        targetLordData = user_lords [i];
                        break;
                    }
                }
                return targetLordData;
            }
        }

        /// <summary>
        /// Write-only property that replaces the user_lords slot whose id equals value.id. It does
        /// nothing when no slot matches, so it never adds a new set.
        /// </summary>
        public LordSetData SetLoadData {
            set {
                for( int i=0; i<user_lords.Length; i++ )
                {
                    if ( user_lords [i].id == value.id ) {
                        user_lords [i] = value;
                        return;
                    }
                }
            }
        }
    }
}
