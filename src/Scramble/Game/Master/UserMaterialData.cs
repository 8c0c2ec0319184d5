/*
 * Serializable record of one material stack held by the user, with derived classification and
 * display text. category combines type with isMultiMaterial, which tests whether card_id divided
 * by ten equals multiId. Display names are built from that category through GetCategoly and
 * GetTopCategory, and GetUniqueName adds the card master name for unique materials. Static helpers
 * fetch records from the UserMaterialData list in ServerDataPool by primary key, by card id or all
 * at once, while rarity and GetCardMasterData read the CardMasterData list.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;
using System.Text;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserMaterialData : AbstractData
    {
        /// <summary>
        /// Material kind. GetMaterialType and GetTopCategory map it to key and label strings, and
        /// Null maps to an empty string in both.
        /// </summary>
        public enum eType
        {
            Null,
            PowerupMaterial,
            LimitOverMaterial
        }

        /// <summary>
        /// Pairs a multi or unique flag with a material kind; category returns Null for any type
        /// other than the two real kinds.
        /// </summary>
        public enum eCategory
        {
            Null,
            MultiPowerupMaterial,
            MultiLimitOverMaterial,
            UniquePowerupMaterial,
            UniqueLimitOverMaterial
        }

        /// <summary>
        /// Because of integer division, this marks a block of ten card ids as multi: 800000 through
        /// 800009 all give 80000.
        /// </summary>
        public static readonly int multiId = 80000; 

        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int card_id;
        [SerializeField]
        public string material_type;
        [SerializeField]
        public int quantity;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserMaterialData()
        {
        }

        /// <summary>
        /// type
        /// </summary>
        public eType type{ get{ return eType.PowerupMaterial; } }

        public eCategory category
        {
            get
            {
                // type returns PowerupMaterial for every record, so this resolves to
                // MultiPowerupMaterial or UniquePowerupMaterial depending on isMultiMaterial.
                switch ( this.type ) {
                    case eType.PowerupMaterial:
                        return this.isMultiMaterial ? eCategory.MultiPowerupMaterial : eCategory.UniquePowerupMaterial;
                    case eType.LimitOverMaterial:
                        return this.isMultiMaterial ? eCategory.MultiLimitOverMaterial : eCategory.UniqueLimitOverMaterial;
                    default:
                        return eCategory.Null;
                }
            }
        }

        /// <summary>
        /// card rarity
        /// </summary>
        public CardMasterData.eRarity rarity
        {
            get
            {
                // Looks the card up with its id as a string key; when no CardMasterData is found,
                // rarity falls back to enum value 0.
                CardMasterData cardMasterData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CardMasterData ).Search( this.card_id.ToString() ) as CardMasterData;
                return (CardMasterData.eRarity)( cardMasterData == null ? 0 : cardMasterData.rarity_enum );
            }
        }

        /// <summary>
        /// Example: card_id 800003 gives 800003 / 10 = 80000, so it is multi; 800013 gives 80001,
        /// so it is unique.
        /// </summary>
        public bool isMultiMaterial{ get{ return (this.card_id / 10) == multiId; } }

        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return id.ToString(); } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserMaterialData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            switch( searchObject )
            {
                case "id":
                    // id is compared as a string against PrimaryKey, while card_master_id unboxes
                    // an int and checks it against card_id, so the argument type must match the
                    // key.
                    return (string)obj == this.PrimaryKey;
                case "card_master_id":
                    return (int)obj == this.card_id;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets Material Type
        /// </summary>
        /// <param name="type">eType</param>
        public static string GetMaterialType( eType type )
        {
            // Supplies the material part of the key that GetExchangeAPIKey builds.
            switch( type ) {
                case eType.PowerupMaterial:
                    return "medal";
                case eType.LimitOverMaterial:
                    return "soul";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets ExchangeAPI Key
        /// </summary>
        public string GetExchangeAPIKey()
        {
            // Example: a PowerupMaterial whose card master has card type EXPERIENCE gives
            // "multi_medal", and any other card type gives "card_medal". The prefix follows the
            // card type, not isMultiMaterial, and a card master entry for card_id must exist
            // because its card type is read directly.
            string key = UserMaterialData.GetMaterialType( this.type );
            CardMasterData cardMasterData = GetCardMasterData();
            key = cardMasterData.card_type_enum == CardMasterData.eCardType.EXPERIENCE ? "multi_" + key : "card_" + key;

            return key;
        }

        public CardMasterData GetCardMasterData()
        {
            CardMasterData[] cardMasterAll = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CardMasterData ).GetDataAll<CardMasterData>();
            // Linear scan for the card master entry whose id equals card_id; it returns null when
            // there is none.
            return System.Linq.Enumerable.FirstOrDefault( cardMasterAll, item => item.id == this.card_id );
        }

        /// <summary>
        /// Gets a UserMaterialData of the specified id.
        /// </summary>
        /// <returns>The with id.</returns>
        /// <param name="id">Identifier.</param>
        public static UserMaterialData GetWithId( int id )
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Looks the record up by its primary key string, and 'as' yields null when the result
            // is missing or of another type.
            UserMaterialData userMaterialData = serverDataPool.GetList( ServerDataPool.eDataType.UserMaterialData).Search( id.ToString() ) as UserMaterialData;
            return userMaterialData;
        }

        /// <summary>
        /// Gets a UserMaterialData of the specified cardId.
        /// </summary>
        /// <returns>The with cardId.</returns>
        /// <param name="cardId">Card identifier.</param>
        public static UserMaterialData GetWithCardId( int cardId )
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserMaterialData[] userMaterialAll = serverDataPool.GetList( ServerDataPool.eDataType.UserMaterialData ).GetDataAll<UserMaterialData>();
            // Returns the first record with this card_id in pool order, or null when none match;
            // later records with the same card_id are ignored.
            UserMaterialData[] matchCardData = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(userMaterialAll, item => item.card_id == cardId));
            if(matchCardData == null || matchCardData.Length == 0) return null;
            return matchCardData[0];
        }

        /// <summary>
        /// Gets all of the data.
        /// </summary>
        /// <returns>The data all.</returns>
        public static UserMaterialData[] GetDataAll()
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserMaterialData[] userMaterialAll = serverDataPool.GetList( ServerDataPool.eDataType.UserMaterialData ).GetDataAll<UserMaterialData>();
            return userMaterialAll;
        }

        /// <summary>
        /// Gets the categoly name.
        /// </summary>
        public string GetCategolyName()
        {
            // Example: a unique powerup material gives "ユニーク" + "ソウル" = "ユニークソウル".
            return UserMaterialData.GetCategoly( this.category );
        }

        /// <summary>
        /// categoly top part.
        /// </summary>
        public string GetTopCategoly()
        {
            return UserMaterialData.GetTopCategory( type );
        }

        /// <summary>
        /// 英雄名を含めた文字列を返す
        /// </summary>
        public string GetUniqueName()
        {
            // Multi materials reuse the category label. Unique ones prepend the card master name
            // to the type label, for example a name followed by "ソウル", so the card master entry
            // must exist.
            switch ( category ) {
                case eCategory.MultiLimitOverMaterial:
                case eCategory.MultiPowerupMaterial:
                    return GetCategolyName();
                case eCategory.UniqueLimitOverMaterial:
                case eCategory.UniquePowerupMaterial:
                    StringBuilder stringBuilder = new StringBuilder();
                    CardMasterData masterData = GetCardMasterData();
                    return stringBuilder.Append( masterData.name ).Append( GetTopCategoly() ).ToString();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// categoly top part.
        /// </summary>
        public static string GetTopCategory( eType type )
        {
            // Returns "ソウル" for PowerupMaterial and "限界突破" for LimitOverMaterial; GetCategoly
            // builds its labels on these.
            switch( type )
            {
                case eType.LimitOverMaterial:
                    return "限界突破";
                case eType.PowerupMaterial:
                    return "ソウル";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// categoly name.
        /// </summary>
        public static string GetCategoly( eCategory category )
        {
            // Prefixes the type label with "マルチ" for multi categories or "ユニーク" for unique ones;
            // Null yields an empty string.
            switch( category )
            {
                case eCategory.MultiLimitOverMaterial:
                    return "マルチ"+ GetTopCategory( eType.LimitOverMaterial );
                case eCategory.MultiPowerupMaterial:
                    return "マルチ"+ GetTopCategory( eType.PowerupMaterial );
                case eCategory.UniqueLimitOverMaterial:
                    return "ユニーク"+ GetTopCategory( eType.LimitOverMaterial );
                case eCategory.UniquePowerupMaterial:
                    return "ユニーク"+ GetTopCategory( eType.PowerupMaterial );
                default:
                    return string.Empty;
            }
        }
    }
}
