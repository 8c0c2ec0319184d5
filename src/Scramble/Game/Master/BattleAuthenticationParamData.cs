/*
 * Holds a single authentication key. Its key is always "0" and it matches every search, so any
 * lookup returns this one record.
 */
using UnityEngine;

namespace Scramble.Game.Master {
    [System.Serializable]
    public class BattleAuthenticationParamData : AbstractData {
        /// <summary>認証キー</summary>
        [UnityEngine.SerializeField]
        public string authentication_key;


        public override string PrimaryKey {
            get {return "0";}
        }

		public override bool IsMatch(string searchObject,object obj)
		{	
           return true;
		}
    }
}
