/*
 * Represents one owned card row and derives its displayed numbers from master data in
 * ServerDataPool. Level caps come through the card master and the limit-break table, experience
 * progress through the card's exp table, and stats through the card master's unit at unitLevel. A
 * static list of card_id values marked as newly added is shared by all instances. It is loaded
 * lazily from SettingOnStrage under one key and written back as a comma-joined string.
 * UserCardDataPreview copies a card so that limit breaks and experience gains can be simulated
 * without touching the stored record.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.LocalSetting;
using Scramble.Game.Api.Data.Sorting;
using System.Linq;

namespace Scramble.Game.Master
{
    /// <summary>
    /// Holds the serialized fields of one owned card. Most getters call GetCardMaster, so card_id
    /// must exist in the card master list for them to work.
    /// </summary>
    [System.Serializable]
    public class UserCardData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int card_id;
        [SerializeField]
        public int level;
        [SerializeField]
        public int exp;
        [SerializeField]
        public int limit_exp;
        /// <summary>
        /// Counts from 0 and feeds every level-cap lookup (GetMaxLevelNow).
        /// UserCardDataPreview.AddSameCard clamps it to 0..3.
        /// </summary>
        [SerializeField]
        public int limit_break;
        [SerializeField]
        public bool is_lock;
        [SerializeField]
        public bool is_supporter;
        [SerializeField]
        public int ability_level1;
        [SerializeField]
        public int ability_level2;
        [SerializeField]
        public int ability_level3;
        /// <summary>
        /// Read and written through Single_Ability_Level, which caps it at 5.
        /// </summary>
        [SerializeField]
        public int single_ability_level;
		[SerializeField]
		public int skin_id;
        /// <summary>
        /// UserCardList.SetData reads this flag to add card_id to the static new-adding list.
        /// </summary>
        [SerializeField]
        public bool is_new;

        //-------------------------------------------------------------------------
        public UserCardData()
            : base()
        {
        }

        //-------------------------------------------------------------------------
        public UserCardData( UserCardData data )
            : base()
        {
            // The copy constructor copies every serialized field. GetPreviewObject, further down,
            // does not copy them all.
            this.id = data.id;
            this.user_id = data.user_id;
            this.card_id = data.card_id;
            this.level = data.level;
            this.exp = data.exp;
            this.limit_exp = data.limit_exp;
            this.limit_break = data.limit_break;
            this.is_lock = data.is_lock;
            this.is_supporter = data.is_supporter;
            this.ability_level1 = data.ability_level1;
            this.ability_level2 = data.ability_level2;
            this.ability_level3 = data.ability_level3;
            this.single_ability_level = data.single_ability_level;
			this.skin_id = data.skin_id;
            this.is_new = data.is_new;
        }

        //-------------------------------------------------------------------------
        public override string PrimaryKey
        {
            get
            {
                // The key is the user card id, so the list stores and finds this card under
                // id.ToString().
                return id.ToString();
            }
        }

        //演出で次に表示する情報です
        public int GetNextLimitBreakExp()
        {
            // Reads rarity from the card master, then looks up the limit-break table using the
            // current limit_exp.
            return CardLimitbreakTablesMasterData.GetNextExp(limit_exp, rarity);
        }

        public int GetAbilityLevel( int abilityNo )
        {
            // Slots 1–3 map to their fields. Any other number, including 0 or 4, falls back to
            // ability_level1.
            switch ( abilityNo )
            {
                case 1:
                    return ability_level1;
                case 2:
                    return ability_level2;
                case 3:
                    return ability_level3;
                default:
                    return ability_level1;
            }
        }

        public int Single_Ability_Level
        {
            get
            {
                // Only the upper bound is clamped: a stored 7 reads as 5, but negative values pass
                // through unchanged.
                if ( single_ability_level > 5 )
                {
                    return 5;
                }
                return single_ability_level;
            }
            set
            {
                if ( value > 5 )
                {
                    value = 5;
                }

                single_ability_level = value;
            }
        }

        //-------------------------------------------------------------------------
        public static UserCardData GetWithId( int id )
        {
            ServerDataPool sdp = ServerDataPool.Instance;
            // Goes through the pool's single-argument Search with the id string, which matches
            // PrimaryKey.
            UserCardData returnData = sdp.GetList( ServerDataPool.eDataType.UserCardData ).Search( id.ToString() ) as UserCardData;
            return returnData;
        }

        //-------------------------------------------------------------------------
        public static UserCardData GetWithCardId( int cardId )
        {
            ServerDataPool sdp = ServerDataPool.Instance;
            UserCardData[] datas = sdp.GetList( ServerDataPool.eDataType.UserCardData ).GetDataAll< UserCardData >();
            // Returns the first owned card with this master id in GetDataAll order. Other copies
            // of the same card_id are never returned.
            foreach ( UserCardData data in datas )
            {
                if ( data.card_id == cardId )
                {
                    return data;
                }
            }
            return null;
        }

        //-------------------------------------------------------------------------
        public static UserCardData[] GetDataAll()
        {
            ServerDataPool sdp = ServerDataPool.Instance;
            UserCardData[] datas = sdp.GetList( ServerDataPool.eDataType.UserCardData ).GetDataAll<UserCardData>();
            return datas;
        }

        //new フラグの取得
        //-------------------------------------------------------------------------
        private static List<int> m_newAddingUserCardIdList = new List<int>();
        /// <summary>
        /// Set on the first load attempt so storage is read at most once, even when the key is
        /// missing.
        /// </summary>
        private static bool isLoadNewAddingCardList = false;

        /// <summary>
        /// Loads storage first so that an unread list never reports false by mistake.
        /// </summary>
        public bool isNewAdding { get { LoadStrageAddingCard(); return m_newAddingUserCardIdList.Contains( card_id ); } }

        public static void AddNewAddingUserCardId( int id )
        {
            LoadStrageAddingCard();
            // Skips duplicates so each card_id appears once. It only changes memory, so
            // SaveStrageAddingCard must be called for the change to persist.
            if ( !m_newAddingUserCardIdList.Contains( id ) )
            {
                m_newAddingUserCardIdList.Add( id );
            }
        }

        public static void ClearNewAddingUserCardId()
        {
            // Empties the list in memory only. Storage stays as it was and the loaded flag stays
            // set, so storage is not read again.
            m_newAddingUserCardIdList.Clear();
        }

        public static void RemoveNewAddingUserCardId( int id )
        {
            // Checks only the in-memory list, and writes to storage only when an id was actually
            // removed.
            if ( m_newAddingUserCardIdList.Contains( id ) )
            {
                m_newAddingUserCardIdList.Remove( id );
                SaveStrageAddingCard();
            }
        }

        private const string NEW_ADDING_CARD_STRAGE_KEY = "NewAddingCard";

        public static void LoadStrageAddingCard()
        {
            if ( isLoadNewAddingCardList )
            {
                return;
            }
            isLoadNewAddingCardList = true;
            string str = SettingOnStrage.instance.GetValue( NEW_ADDING_CARD_STRAGE_KEY );
            if ( str == null )
            {
                return;
            }

            // Turns the stored text into ids, skipping empty pieces, unparsable pieces and values
            // ≤ 0. For example "12,,abc,-3,45" adds 12 and 45.
            string[] splitStr = str.Split(',');

            foreach ( string si in splitStr )
            {
                if ( ( si == null ) || ( si.Length == 0 ) )
                {
                    continue;
                }
                int cardId;
                if ( int.TryParse( si, out cardId ) )
                {
                    if ( cardId > 0 )
                    {
                        m_newAddingUserCardIdList.Add( cardId );
                    }
                }
            }
        }

        public static void SaveStrageAddingCard()
        {
            // Loads before saving so that an unread stored list is merged, not overwritten by the
            // partial in-memory one.
            LoadStrageAddingCard();
            string str = JoinStringFromInt( m_newAddingUserCardIdList );
            SettingOnStrage.instance.SetValue( NEW_ADDING_CARD_STRAGE_KEY, str );
        }

        private static string JoinStringFromInt(List<int> list)
        {
            List<string> strList = new List<string>();

            foreach ( int id in list )
            {
                // Drops ids ≤ 0, matching the load filter. [12, 0, 45] becomes "12,45", and an
                // empty list becomes an empty string.
                if ( id > 0 )
                {
                    strList.Add(id.ToString());
                }
            }

            return string.Join(",", strList.ToArray());
        }

        /// <summary>
        /// A static cache that all instances share. It is fetched once, so a list object later
        /// replaced in the pool would not be seen here.
        /// </summary>
        private static CardMasterList m_gCardMasterListCache = null;

        //自分の対象となる CardMasterData を返します
        public CardMasterData GetCardMaster()
        {
            if ( m_gCardMasterListCache == null )
            {
                m_gCardMasterListCache = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CardMasterData ) as CardMasterList;
            }

            // Looks up by card_id's string. The result can be null, and callers such as the stat
            // getters dereference it without checking.
            CardMasterData cardData = m_gCardMasterListCache.Search(card_id.ToString()) as CardMasterData;
            if ( cardData == null )
            {
                //いないはず
            }
            return cardData;
        }

        // 現在装備しているスキンに対応したUnitMasterを取得します
        public UnitMasterData GetUnitMaster()
        {
            var skinData = SkinMasterData.GetMaster( skin_id );
            // A skin row with a nonzero id decides the unit. Without one, the card master's own
            // unit is used. The hp, attack and destructive getters do not use this; they always
            // read the card master's unit.
            if ( skinData != null && skinData.id != 0 )
            {
                return UnitMasterData.GetMaster( skinData.unit_id );
            }
            else
            {
                return GetCardMaster().GetUnitMaster();
            }
        }

        /// <summary>
        /// A static cache shared by all cards, fetched once like the card master list.
        /// </summary>
        private static UserMyDeckList m_gDeckCache = null;

        // 自分の使われているデッキの一覧を返します
        public List<int> GetUsedDeckIds()
        {
            if ( m_gDeckCache == null )
            {
                m_gDeckCache = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMyDeckData ) as UserMyDeckList;
            }

            // Passes this user card id, not card_id, so each owned copy reports its own decks.
            return m_gDeckCache.GetUsedDeckId( this.id );
        }

        //-------------------------------------------------------------------------
        public override bool IsMatch( string searchObject, object obj )
        {
            bool ret = false;
            switch ( searchObject )
            {
                case "id":
                    // The "id", "user_id" and "card_master_id" keys cast obj to int, so a value of
                    // another type throws.
                    ret = ((int)obj == this.id) ? true : false;
                    break;
                case "user_id":
                    ret = ((int)obj == this.user_id) ? true : false;
                    break;
                case "card_master_id":
                    ret = ((int)obj == this.card_id) ? true : false;
                    break;
                case "card_master_id_in":
                    // Expects an int array. A null array gives false.
                    var masterIds = (int[])obj;
                    if ( masterIds == null )
                    {
                        ret = false;
                    } else
                    {
                        ret = Extensions.Contains( masterIds, this.card_id );
                    }
                    break;
                case "kind":
                case "kind_in":
                case "rarity":
                case "rarity_in":
                case "attacktype":
                case "attacktype_in":
                case "cardtype":
                case "cardtype_in":
                case "playable":
                case "mixable":
                case "evolutionable":
                case "servant_category":
                case "servant_category_in":
                case "attack_target":
                case "attack_target_in":
                case "move_zone":
                case "move_zone_in":
                case "move_speed":
                case "move_speed_in":
                case "has_ability_category":
                case "has_ability_category_in":
                    // Master-level attributes are delegated to the card master and returned at
                    // once. Any key not listed here gives false.
                    return GetCardMaster().IsMatch( searchObject, obj );

                default:
                    break;
            }

            return ret;
        }

        //-------------------------------------------------------------------------
        public int GetLeftNextExp()
        {
            // For a next threshold of 450 and exp 300 this returns 150. If no row lies above exp,
            // GetNextExp gives 0 and the result is negative.
            return GetNextExp() - exp;
        }

        //-------------------------------------------------------------------------
        public int GetNextExp()
        {
            return GetNextExp( exp );
        }

        //この経験値を与えた時に次のレベルになる経験値を返す。
        //-------------------------------------------------------------------------
        public int GetNextExp( int nowExp )
        {
            int returnValue = 0;
            // もし経験値が range 上限を越えていたら最大値を返す
            ServerDataPool sdp = ServerDataPool.Instance;

            // Fetches every row of this card's exp table. The loop below relies on the order they
            // come back in, taking the first row whose exp is strictly above nowExp.
            AbstractData[] expRangeDatas = sdp.GetList(ServerDataPool.eDataType.CardExpTableMasterData).SearchAll("card_exp_table_id", GetCardMaster().card_exp_table_id);
            foreach ( CardExpTableMasterData cardExpRange in expRangeDatas )
            {
                // With rows 100, 250 and 450, a nowExp of 250 returns 450, because equality does
                // not count.
                if ( cardExpRange.exp > nowExp )
                {
                    //カード弄りの仕様で、カード変化するたびに exp こじらせる事がよくあるので、ここでは今上がるレベルの最大値より
                    //大きい物を探しに行くルーチンにしてる。
                    //本来ならこのレベルが始まる経験値が入りそうだけど、次のレベル入手のために必要な最大値が入る
                    returnValue = cardExpRange.exp;
                    break;
                }
            }

            // Stays 0 when no row exceeds nowExp.
            return returnValue;
        }

        //その経験値がそのレベルのこの位置にいるよ。という数値を返します。８割経験値を持ってる。みたいなことに利用できる
        //プレビューなどでゲージアニメーションに使用できる
        //-------------------------------------------------------------------------
        public float GetExpRate()
        {
            return GetExpRate( exp, level );
        }

        //渡された経験値とレベルから、その経験値が渡されたレベルにてどのゲージ値にあたるかを計算する
        //絶対値でないと、 4/5 -> 2/3 のような見え方になるという
        public float GetExpRate( int nowExp, int level )
        {
            float returnValue = 0;
            int nextExp = GetNextExp( nowExp );
            // The lower bound is one less than CardMasterData.GetMaxExp for this level.
            int currentExpRangeExp = CardMasterData.GetMaxExp( card_id, level ) - 1;
            // If the lower bound is 99, nowExp is 174 and the next threshold is 250, the result is
            // 75/151 ≈ 0.50. A nowExp ≤ 0 gives 0 directly.
            returnValue = nowExp > 0 ? ( (float)( nowExp - currentExpRangeExp ) / (float)( nextExp - currentExpRangeExp ) ) : 0;

            // Clamps so the gauge never leaves 0..1, even when nowExp lies outside this level's
            // range.
            returnValue = Mathf.Clamp( returnValue, 0, 1 );
            return returnValue;
        }

        //-------------------------------------------------------------------------
        // limitBreakLevel は、0 始まり
        public int GetLimitBreakLevel( int addLimitBreak )
        {
            int limitBreak = this.limit_break + addLimitBreak;
            // With limit_break 2, an add of 3 and a maximum of 3, this clamps to 3. A negative add
            // stops at 0.
            limitBreak = Mathf.Clamp( limitBreak, 0, GetMaxLimitBreak() );

            return GetCardMaster().GetMaxLevelNow( limitBreak );
        }

        public int GetMaxLimitBreak()
        {
            CardLimitbreakTablesMasterDataList limitExpTable = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.CardLimitbreakTablesMasterData ) as CardLimitbreakTablesMasterDataList;
            // The table computes the maximum from this card, so its rarity and other master data
            // apply.
            return limitExpTable.GetMaxLimitbreak( this );
        }

        //-------------------------------------------------------------------------
        public bool IsUpperLimitLevel
        {
            get
            {
                // Uses exact equality, while isMaxLevel uses >=. A level above the cap therefore
                // makes this false but makes isMaxLevel true.
                return this.level == GetCardMaster().GetMaxLevelNow( this.limit_break );
            }
        }

        //-------------------------------------------------------------------------
        public int NowUpperLimitLevel
        {
            get
            {
                return GetCardMaster().GetMaxLevelNow( this.limit_break );
            }
        }

        //-------------------------------------------------------------------------
        public UserCardData GetLatestData()
        {
            // Re-reads the pool by PrimaryKey. On a preview this returns the stored card with the
            // same id, not the preview.
            var userCardData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserCardData ).Search( this.PrimaryKey ) as UserCardData;
            return userCardData;
        }

        //-------------------------------------------------------------------------
        public int displayLevel { get { return this.level; } }
        public int unitLevel
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                CardMasterData.eRarity rarity = cardMaster.GetRarity();
                // The level is returned unchanged and drives the hp, attack, destructive,
                // effectTime and effectValue formulas.
                return this.level;
            }
        }
        public bool isMaxLevel { get { return this.level >= GetCardMaster().GetMaxLevelNow( this.limit_break ); } }
        public int hp
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                UnitMasterData unit = cardMaster.GetUnitMaster();
                // Each stat getter scales against the unit's own maximum level, not against the
                // current limit-break cap.
                int maxLevel = unit.GetMaxLevel();
                int hp = unit.GetHP( unitLevel, maxLevel );
                return hp;
            }
        }
        public int attack
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                UnitMasterData unit = cardMaster.GetUnitMaster();
                int maxLevel = unit.GetMaxLevel();
                int attack = unit.GetAttackPower( unitLevel, maxLevel );
                return attack;
            }
        }
        public int destructive
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                UnitMasterData unit = cardMaster.GetUnitMaster();
                int maxLevel = unit.GetMaxLevel();
                int destructive = unit.GetDestrutivePower( unitLevel, maxLevel );
                return destructive;
            }
        }
        public CardMasterData.eRarity rarity
        {
            get
            {
                CardMasterData masterData = GetCardMaster();
                CardMasterData.eRarity rarity = masterData.rarity_enum;
                return rarity;
            }
        }

        public CardMasterData.eCardType cardType
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                CardMasterData.eCardType cardTypeEnum = cardMaster.card_type_enum;
                return cardTypeEnum;
            }
        }
        public float effectTime
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                UnitMasterData unit = cardMaster.GetUnitMaster();
                // The role-text minimum and maximum are integers here, and the unit interpolates
                // between them at unitLevel.
                RoleTextMasterData roleText = cardMaster.GetRoleTextMaster();
                int effect_time_min = roleText.effect_time_min;
                int effect_time_max = roleText.effect_time_max;
                int maxLevel = unit.GetMaxLevel();
                float effectTime = unit.GetEffectTime( effect_time_min, effect_time_max, unitLevel, maxLevel );
                return effectTime;
            }
        }
        //effect_value
        //ゲーム内性能
        public float effectValue
        {
            get
            {
                CardMasterData cardMaster = GetCardMaster();
                UnitMasterData unit = cardMaster.GetUnitMaster();
                RoleTextMasterData roleText = cardMaster.GetRoleTextMaster();
                float effect_time_min = roleText.effect_value_min;
                float effect_time_max = roleText.effect_value_max;
                // When both bounds are 0, the result is 0 and the unit formula is skipped.
                if ( ( effect_time_min == 0 ) && ( effect_time_max == 0 ) )
                {
                    return 0;
                }
                int maxLevel = unit.GetMaxLevel();
                float value = unit.GetOutGameEffectValue( effect_time_min, effect_time_max, unitLevel, maxLevel );
                return value;
            }
        }

        //進化素材数
        public int souls
        {
            get
            {
                UserMaterialData[] datas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UserMaterialData ).GetDataAll<UserMaterialData>();
                // Takes the first power-up material entry for the same card_id. When there is none
                // the getter returns 0.
                UserMaterialData data = datas.FirstOrDefault( (item) => ( item.type == UserMaterialData.eType.PowerupMaterial && item.card_id == this.card_id ) );
                return data == null ? 0 : data.quantity;
            }
        }

        // プレビューデータ用
        //-------------------------------------------------------------------------
        public class UserCardDataPreview : UserCardData
        {
            /// <summary>
            /// Inherits every getter, so the derived values reflect the simulated level, exp and
            /// limit_break.
            /// </summary>
            public UserCardDataPreview() : base()
            {
            }

            // Preview 用に、同じカードが　cnt 枚増えた時の変化をシミュレートする
            // バックのデータは変更されません
            public void AddSameCard( int cnt )
            {
                // 同じカードの数が(match の強化段階として) max を越えることはないので、補正する
                this.limit_break += cnt;
                // If limit_break is 2, adding 3 gives 3. NowUpperLimitLevel reads limit_break, so
                // calling this before AddExp raises the level cap that AddExp applies.
                this.limit_break = Mathf.Clamp( this.limit_break, 0, 3 );
            }

            // Preview 用に、自分に構成材料が合成された時の数値変化をシミュレートする
            // バックのデータは変更されません
            public void AddExp( int addExp )
            {

                this.exp += addExp;
                // Level is recomputed from the total exp rather than stepped up one at a time.
                this.level = CardMasterData.GetLevel( this.card_id, this.exp );

                // A level of 0 or below, or one above the cap, is pinned to the cap, and exp is
                // set to the card master's GetMaxExp for that level.
                if ( this.level <= 0 || this.NowUpperLimitLevel < this.level )
                {
                    this.level = this.NowUpperLimitLevel;
                    this.exp = CardMasterData.GetMaxExp( this.card_id, this.level );
                }
            }
        }

        public UserCardDataPreview GetPreviewObject()
        {
            // Copies fields one by one. limit_exp, single_ability_level and is_new are not copied,
            // so they keep their default values in the preview.
            UserCardDataPreview preview = new UserCardDataPreview();
            preview.id = this.id;
            preview.user_id = this.user_id;
            preview.card_id = this.card_id;
            preview.level = this.level;
            preview.exp = this.exp;
            preview.limit_break = this.limit_break;
            preview.is_lock = this.is_lock;
            preview.is_supporter = this.is_supporter;
            preview.ability_level1 = this.ability_level1;
            preview.ability_level2 = this.ability_level2;
            preview.ability_level3 = this.ability_level3;
            preview.skin_id = this.skin_id;

            // Each new preview replaces the previous one returned by GetLastPreviewObject.
            this.m_lastPreview = preview;

            return preview;
        }

        /// <summary>
        /// Holds the most recent object made by GetPreviewObject or GetEvolutionPreviewObject, and
        /// null before either is called.
        /// </summary>
        private UserCardDataPreview m_lastPreview;

        public UserCardDataPreview GetLastPreviewObject()
        {
            return this.m_lastPreview;
        }

        public UserCardDataPreview GetEvolutionPreviewObject( int card_id )
        {
            // Simulates the evolved card: the new card_id at level 1 with exp 0, keeping
            // limit_break and the ability levels. id, user_id and skin_id stay 0.
            UserCardDataPreview preview = new UserCardDataPreview();
            preview.card_id = card_id;
            preview.level = 1;
            preview.exp = 0;
            preview.limit_break = this.limit_break;
            preview.is_lock = this.is_lock;
            preview.is_supporter = this.is_supporter;
            preview.ability_level1 = this.ability_level1;
            preview.ability_level2 = this.ability_level2;
            preview.ability_level3 = this.ability_level3;

            this.m_lastPreview = preview;

            return preview;
        }

        public int[] GetActiveDisplayAbilityLevelList( int rarity )
        {
            List<int> abilityLevelList = new List<int>();
            CardMasterData masterData = this.GetCardMaster();
            UnitMasterData unit = masterData.GetUnitMaster();
            // Only slots whose unit ability id is nonzero are included, in slot order. Ability ids
            // (5, 0, 7) yield [ability_level1, ability_level3].
            if ( unit.unit_ability_id1 != 0 )
            {
                abilityLevelList.Add( ability_level1 );
            }
            if ( unit.unit_ability_id2 != 0 )
            {
                abilityLevelList.Add( ability_level2 );
            }
            if ( unit.unit_ability_id3 != 0 )
            {
                abilityLevelList.Add( ability_level3 );
            }
            return abilityLevelList.ToArray();
        }
    }
}
