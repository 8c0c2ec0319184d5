/*
 * Serializable deck record for the player's own cards. Its cards field backs the overridden Cards
 * property, so reads and writes through the base type go straight to the serialized array.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserMyDeckData : AbstractUserDeckData
    {
        [SerializeField]
        public UserDeckUserCardData[] cards;

        protected UserCardData[] m_cardListBuffer = null;

        public UserMyDeckData()
        {
        }

        public override UserDeckUserCardData[] Cards { 
            get { 
                return this.cards;
            } 
            set {
                this.cards = value;
            }
        }
    }
}
