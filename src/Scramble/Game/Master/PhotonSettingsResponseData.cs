/*
 * Carries connection settings from the server: a string array of addresses and an auth index. It
 * is keyed by the inherited Index as decimal text, and IsMatch accepts every query.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class PhotonSettingsResponseData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get {
                return this.Index.ToString();
            }
        }

        [SerializeField]
        public string[] photon_addresses;
        [SerializeField]
        public int photon_auth_index;

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
