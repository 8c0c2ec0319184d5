/*
 * Wraps the gifts and treasure_boxes arrays of TreasureBoxData in one record keyed by its Index,
 * and its IsMatch accepts every search.
 */
namespace Scramble.Game.Master
{
    using System;
    using Scramble.Lib.Api;
    using UnityEngine;

    /// <summary>
    /// UserGiftデータ
    /// </summary>
    [Serializable]
    public class UserGiftData : AbstractData
    {
        [SerializeField] public TreasureBoxData[] gifts;
        [SerializeField] public TreasureBoxData[] treasure_boxes;

        #region constructor

        public UserGiftData() { }

        #endregion

        #region public abstract function

        public override string PrimaryKey
        {
            // このGiftだけは、idがserverからこない
            get { return Index.ToString(); }
        }
        #endregion

        #region impliment virtual functions

        /// <summary>
        /// Returns true for any field and value, so a search over this type matches every record.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
        #endregion
    }
}
