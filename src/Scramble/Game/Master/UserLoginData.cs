using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserLoginData : AbstractData
    {
        [SerializeField]
        public int user_id;
        [SerializeField]
        public string name;
        [SerializeField]
        public DateTime server_time;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserLoginData()
        {
        }

        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return "0"; } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserLoginData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            // Matches any search key and value, because there is only ever the single record.
            return true;
        }
    }
}
