/*
 * Filters a player's card list. UserCardDataFilterOption holds a level mode, eight lists of enum
 * criteria and an optional custom filter object, and IsMatch tests one UserCardData against all of
 * them. The Add, Clear and Set methods return the same instance, so callers can chain them to
 * build an option, and SetData copies another option's criteria into this one. A card passes only
 * if the custom filter accepts it and every non-empty list matches. Each list test hands its list
 * as an array to the card's own IsMatch under a string key. AfterFilter then lets the custom
 * filter post-process the whole result array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Master;

namespace Scramble.Game.Api.Data.Sorting {
	/// <summary>
	/// Default custom filter: it accepts every card and returns the array unchanged, so a subclass
	/// overrides only the step it needs. The subclasses shown here override IsMatch only.
	/// </summary>
	public class UserCardCustomFilterBase {
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public UserCardCustomFilterBase() {

		}

		public virtual bool IsMatch(UserCardData target) {
			return (true);
		}

		/// <summary>
		/// Receives the whole array after per-card matching; the base returns the very same array
		/// instance rather than a new one.
		/// </summary>
		public virtual UserCardData[] AfterFilter(UserCardData[] list) {
			return (list);
		}
	}

	/// <summary>
	/// Passes the target card master's evolution_material_id_list to each candidate's IsMatch under
	/// the card_master_id_in key, and rejects the target card itself, so it is not listed among its
	/// own candidates.
	/// </summary>
	public class UserCardCustomFilterEvolutionMaterial : UserCardCustomFilterBase {
		private UserCardData m_targetCard;

		/// <summary>
		/// targetCard must not be null by the time IsMatch runs, because IsMatch calls
		/// GetCardMaster on it for every candidate.
		/// </summary>
		public UserCardCustomFilterEvolutionMaterial(UserCardData targetCard) {
			m_targetCard = targetCard;
		}

		public override bool IsMatch(UserCardData target) {
			bool materialCard = target.IsMatch("card_master_id_in", m_targetCard.GetCardMaster().evolution_material_id_list);
			// Compared with ==, and checked only after the material list test has already run on
			// the candidate.
			bool selfCard = (target == m_targetCard);
			if (materialCard && !selfCard) {
				return (true);
			}
			return (false);
		}
	}

	/// <summary>
	/// Like the mixable and playable filters below, this keeps no state and hands the whole
	/// decision to the card's own IsMatch, with a key and a null argument.
	/// </summary>
	public class UserCardCustomFilterEvolutionable : UserCardCustomFilterBase {
		public UserCardCustomFilterEvolutionable() {

		}

		public override bool IsMatch(UserCardData target) {
			return target.IsMatch("evolutionable", null);
		}
	}

	public class UserCardCustomFilterMixable : UserCardCustomFilterBase {
		public UserCardCustomFilterMixable() {

		}

		public override bool IsMatch(UserCardData target) {
			return target.IsMatch("mixable", null);
		}
	}

	public class UserCardCustomFilterPlayable : UserCardCustomFilterBase {
		public UserCardCustomFilterPlayable() {

		}

		public override bool IsMatch(UserCardData target) {
			return target.IsMatch("playable", null);
		}
	}

    /// <summary>
    /// Each enum list starts empty, and an empty list places no restriction on its category. The
    /// level mode starts at All and the custom filter at null, so a new option matches every
    /// non-null card.
    /// </summary>
    public class UserCardDataFilterOption {
        /// <summary>
        /// All ignores card level, MaxOnly keeps cards whose isMaxLevel is true, and NotMax keeps
        /// the rest.
        /// </summary>
        public enum Level {
            All         = 0,
            MaxOnly     = 1,
            NotMax      = 2
        }

        private Level m_level;
        private List<UnitMasterData.eKind> m_kind;
        private List<CardMasterData.eRarity> m_rarity;
        private List<CardMasterData.eCardAttackType> m_attackType;
        private List<CardMasterData.eCardType> m_cardType;

        // よく使うので追加
        private List<UnitMasterData.AttackTargetType> m_attackTarget;
        private List<UnitMasterData.MoveZoneType> m_moveZone;
        private List<UnitMasterData.MoveSpeedType> m_moveSpeed;
        private List<UnitAbilityMasterData.AbilityCategory> m_abilityCategory;

        /// <summary>
        /// Optional extra test that runs before every other criterion in IsMatch, and the only
        /// source of AfterFilter behaviour; null means none.
        /// </summary>
        private UserCardCustomFilterBase m_customFilter;


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UserCardDataFilterOption() {
            m_level = Level.All;
            m_kind = new List<UnitMasterData.eKind>();
            m_rarity = new List<CardMasterData.eRarity>();
            m_attackType = new List<CardMasterData.eCardAttackType>();
            m_cardType = new List<CardMasterData.eCardType>();

            // よく使うので追加
            m_attackTarget = new List<UnitMasterData.AttackTargetType>();
            m_moveZone = new List<UnitMasterData.MoveZoneType>();
            m_moveSpeed = new List<UnitMasterData.MoveSpeedType>();
            m_abilityCategory = new List<UnitAbilityMasterData.AbilityCategory>();

            // カスタムフィルタなし
            m_customFilter = null;
        }

        /// <summary>
        /// Copies every criterion of src into this instance and returns this. The enum lists are
        /// copied element by element into this option's own lists, so later edits to either
        /// option's lists do not affect the other. The custom filter object, however, is shared by
        /// both options.
        /// </summary>
        public UserCardDataFilterOption SetData(UserCardDataFilterOption src) {
            // Empties this option's lists first, including the kind list since clearKindList
            // defaults to true, so the result equals src rather than a union of both. The custom
            // filter is left alone here because it is overwritten below.
            ClearAll(false);    // カスタムフィルター以外をクリア

            // 引き数のデータをコピー
            m_level = src.m_level;
            foreach(UnitMasterData.eKind kind in src.m_kind) {
                m_kind.Add(kind);
            }
            foreach(CardMasterData.eRarity rarity in src.m_rarity) {
                m_rarity.Add(rarity);
            }
            foreach(CardMasterData.eCardAttackType attackType in src.m_attackType) {
                m_attackType.Add(attackType);
            }
            foreach(CardMasterData.eCardType cardType in src.m_cardType) {
                m_cardType.Add(cardType);
            }
            foreach(UnitMasterData.AttackTargetType attackTarget in src.m_attackTarget) {
                m_attackTarget.Add(attackTarget);
            }
            foreach(UnitMasterData.MoveZoneType moveZone in src.m_moveZone) {
                m_moveZone.Add(moveZone);
            }
            foreach(UnitMasterData.MoveSpeedType moveSpeed in src.m_moveSpeed) {
                m_moveSpeed.Add(moveSpeed);
            }
            foreach(UnitAbilityMasterData.AbilityCategory abilityCategory in src.m_abilityCategory) {
                m_abilityCategory.Add(abilityCategory);
            }
            m_customFilter = src.m_customFilter;

            return this;
        }

        public UserCardDataFilterOption SetLevel(Level level) {
            m_level = level;
            return (this);
        }

        public UserCardDataFilterOption ClearKind() {
            m_kind.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddKind(UnitMasterData.eKind kind) {
            // NONE acts as an "all" selection: it empties the category instead of being added.
            // Duplicates are not checked, so adding the same value twice stores it twice, which
            // does not change matching.
            if (kind == UnitMasterData.eKind.NONE) {
                return (ClearKind());
            }
            m_kind.Add(kind);
            return (this);
        }

        public UserCardDataFilterOption ClearRarity() {
            m_rarity.Clear();
            return (this);
        }

        /// <summary>
        /// Same rule as AddKind: NONE clears the rarity list. The attack type, card type, attack
        /// target, move zone and move speed adders below follow the same pattern.
        /// </summary>
        public UserCardDataFilterOption AddRarity(CardMasterData.eRarity rarity) {
            if (rarity == CardMasterData.eRarity.NONE) {
                return (ClearRarity());
            }
            m_rarity.Add(rarity);
            return (this);
        }

        public UserCardDataFilterOption ClearAttackType() {
            m_attackType.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddAttackType(CardMasterData.eCardAttackType attackType) {
            if (attackType == CardMasterData.eCardAttackType.NONE) {
                return (ClearAttackType());
            }
            m_attackType.Add(attackType);
            return (this);
        }

        public UserCardDataFilterOption ClearCardType() {
            m_cardType.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddCardType(CardMasterData.eCardType cardType) {
            if (cardType == CardMasterData.eCardType.NONE) {
                return (ClearCardType());
            }
            m_cardType.Add(cardType);
            return (this);
        }

        public UserCardDataFilterOption ClearAttackTarget() {
            m_attackTarget.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddAttackTarget(UnitMasterData.AttackTargetType attackTarget) {
            if (attackTarget == UnitMasterData.AttackTargetType.NONE) {
                return (ClearAttackTarget());
            }
            m_attackTarget.Add(attackTarget);
            return (this);
        }

        public UserCardDataFilterOption ClearMoveZone() {
            m_moveZone.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddMoveZone(UnitMasterData.MoveZoneType moveZone) {
            if (moveZone == UnitMasterData.MoveZoneType.NONE) {
                return (ClearMoveZone());
            }
            m_moveZone.Add(moveZone);
            return (this);
        }

        public UserCardDataFilterOption ClearMoveSpeed() {
            m_moveSpeed.Clear();
            return (this);
        }

        public UserCardDataFilterOption AddMoveSpeed(UnitMasterData.MoveSpeedType moveSpeed) {
            if (moveSpeed == UnitMasterData.MoveSpeedType.NONE) {
                return (ClearMoveSpeed());
            }
            m_moveSpeed.Add(moveSpeed);
            return (this);
        }

        public UserCardDataFilterOption ClearAbilityCategory() {
            m_abilityCategory.Clear();
            return (this);
        }

        /// <summary>
        /// Unlike the other adders, the reset value here is ALL rather than NONE; passing it
        /// empties the ability category list.
        /// </summary>
        public UserCardDataFilterOption AddAbilityCategory(UnitAbilityMasterData.AbilityCategory abilityCategory) {
            if (abilityCategory == UnitAbilityMasterData.AbilityCategory.ALL) {
                return (ClearAbilityCategory());
            }
            m_abilityCategory.Add(abilityCategory);
            return (this);
        }

        public UserCardDataFilterOption ClearCustomFilter() {
            m_customFilter = null;
            return (this);
        }

        /// <summary>
        /// The object is held by reference. Passing null has the same effect as ClearCustomFilter.
        /// </summary>
        public UserCardDataFilterOption SetCustomFilter(UserCardCustomFilterBase customFilter) {
            m_customFilter = customFilter;
            return (this);
        }

        /// <summary>
        /// Resets the level to All and empties the criteria lists. With the defaults (false, true)
        /// the custom filter survives and the kind list is emptied. ClearAll(false, false) keeps
        /// both, for example to reset the other criteria while keeping a kind selection.
        /// </summary>
        public UserCardDataFilterOption ClearAll(bool clearCustomFilter=false, bool clearKindList=true) {
            SetLevel(Level.All);
            if (clearKindList) {
                ClearKind();
            }
            ClearRarity();
            ClearAttackType();
            ClearCardType();
            ClearAttackTarget();
            ClearMoveZone();
            ClearMoveSpeed();
            ClearAbilityCategory();

            if (clearCustomFilter) {
                ClearCustomFilter();
            }
            return (this);
        }

        /// <summary>
        /// Reports whether any built-in criterion is active. The custom filter is not considered,
        /// so an option whose only setting is a custom filter returns false. Passing false for
        /// containKindList ignores the kind list, matching ClearAll's clearKindList switch. Each
        /// list property builds a new array, so every check here allocates.
        /// </summary>
        public bool IsUseFilter(bool containKindList=true) {
            if (level != Level.All) {
                return (true);
            }
            if (0 < kindList.Length && containKindList) {
                return (true);
            }
            if (0 < rarityList.Length) {
                return (true);
            }
            if (0 < attackTypeList.Length) {
                return (true);
            }
            if (0 < cardTypeList.Length) {
                return (true);
            }
            if (0 < attackTargetList.Length) {
                return (true);
            }
            if (0 < moveZoneList.Length) {
                return (true);
            }
            if (0 < moveSpeedList.Length) {
                return (true);
            }
            if (0 < abilityCategoryList.Length) {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Exact equality with the current mode, so Contains(Level.All) is true only when no level
        /// restriction is set.
        /// </summary>
        public bool Contains(Level level) {
            return (m_level == level);
        }

        /// <summary>
        /// These overloads report whether a value was added to its list. After an Add with NONE (or
        /// ALL for ability category) the list is empty and they return false.
        /// </summary>
        public bool Contains(UnitMasterData.eKind kind) {
            return (m_kind.Contains(kind));
        }

        public bool Contains(CardMasterData.eRarity rarity) {
            return (m_rarity.Contains(rarity));
        }

        public bool Contains(CardMasterData.eCardAttackType attackType) {
            return (m_attackType.Contains(attackType));
        }

        public bool Contains(CardMasterData.eCardType cardType) {
            return (m_cardType.Contains(cardType));
        }

        public bool Contains(UnitMasterData.AttackTargetType attackTarget) {
            return (m_attackTarget.Contains(attackTarget));
        }

        public bool Contains(UnitMasterData.MoveZoneType moveZone) {
            return (m_moveZone.Contains(moveZone));
        }

        public bool Contains(UnitMasterData.MoveSpeedType moveSpeed) {
            return (m_moveSpeed.Contains(moveSpeed));
        }

        public bool Contains(UnitAbilityMasterData.AbilityCategory abilityCategory) {
            return (m_abilityCategory.Contains(abilityCategory));
        }

        public Level level{
            get { return (m_level); }
        }

        /// <summary>
        /// Each list property returns a new array built from its list, so callers can change the
        /// result without touching the option.
        /// </summary>
        public UnitMasterData.eKind[] kindList {
            get { return (m_kind.ToArray()); }
        }

        public CardMasterData.eRarity[] rarityList {
            get { return (m_rarity.ToArray()); }
        }

        public CardMasterData.eCardAttackType[] attackTypeList {
            get { return (m_attackType.ToArray()); }
        }

        public CardMasterData.eCardType[] cardTypeList {
            get { return (m_cardType.ToArray()); }
        }

        public UnitMasterData.AttackTargetType[] attackTargetList {
            get { return (m_attackTarget.ToArray()); }
        }

        public UnitMasterData.MoveZoneType[] moveZoneList {
            get { return (m_moveZone.ToArray()); }
        }

        public UnitMasterData.MoveSpeedType[] moveSpeedList {
            get { return (m_moveSpeed.ToArray()); }
        }

        public UnitAbilityMasterData.AbilityCategory[] abilityCategoryList {
            get { return (m_abilityCategory.ToArray()); }
        }

        public UserCardCustomFilterBase customFilter {
            get { return (m_customFilter); }
        }

        /// <summary>
        /// Applied to the whole result array after IsMatch filtering. With no custom filter the
        /// input array is returned as is.
        /// </summary>
        public UserCardData[] AfterFilter(UserCardData[] list) {
            if (m_customFilter == null) {
                return (list);
            }
            return (m_customFilter.AfterFilter(list));
        }

        /// <summary>
        /// Criteria are combined with AND and checked in order: null card, custom filter, level,
        /// then each list, and the first failing test ends the check. Example: with level MaxOnly,
        /// one rarity added and all other lists empty, a max-level card passes only if the rarity
        /// test accepts it. The empty lists return true without consulting the card.
        /// </summary>
        public bool IsMatch(UserCardData target) {
            if (target == null) {
                return (false);
            }
            // A null custom filter is skipped. Otherwise its rejection ends the check before any
            // built-in criterion is tested.
            if (m_customFilter != null && !m_customFilter.IsMatch(target)) {
                return (false);
            }
            if (!IsMatchLevel(target)) {
                return (false);
            }
            if (!IsMatchKind(target)) {
                return (false);
            }
            if (!IsMatchRarity(target)) {
                return (false);
            }
            if (!IsMatchAttackType(target)) {
                return (false);
            }
            if (!IsMatchCardType(target)) {
                return (false);
            }
            if (!IsMatchAttackTarget(target)) {
                return (false);
            }
            if (!IsMatchMoveZone(target)) {
                return (false);
            }
            if (!IsMatchMoveSpeed(target)) {
                return (false);
            }
            if (!IsMatchAbilityCategory(target)) {
                return (false);
            }
            return (true);
        }

        private bool IsMatchLevel(UserCardData target) {
            switch (m_level) {
            case Level.All:
                return (true);
            case Level.MaxOnly:
                return (target.isMaxLevel);
            case Level.NotMax:
                return (!target.isMaxLevel);
            }
            // Reached only for a Level value outside the three defined members, such as one cast
            // from an integer. Such a value restricts nothing.
            return (true);
        }

        private bool IsMatchKind(UserCardData target) {
            // An empty list leaves the category unrestricted. Otherwise a copy of the list goes to
            // the card's IsMatch under the kind_in key. The helpers below follow the same pattern,
            // each with its own key.
            if (m_kind.Count == 0) {
                return (true);
            }
            return (target.IsMatch("kind_in", m_kind.ToArray()));
        }

        private bool IsMatchRarity(UserCardData target) {
            if (m_rarity.Count == 0) {
                return (true);
            }
            return (target.IsMatch("rarity_in", m_rarity.ToArray()));
        }

        private bool IsMatchAttackType(UserCardData target) {
            if (m_attackType.Count == 0) {
                return (true);
            }
            return (target.IsMatch("attacktype_in", m_attackType.ToArray()));
        }

        private bool IsMatchCardType(UserCardData target) {
            if (m_cardType.Count == 0) {
                return (true);
            }
            return (target.IsMatch("cardtype_in", m_cardType.ToArray()));
        }

        private bool IsMatchAttackTarget(UserCardData target) {
            if (m_attackTarget.Count == 0) {
                return (true);
            }
            return (target.IsMatch("attack_target_in", m_attackTarget.ToArray()));
        }

        private bool IsMatchMoveZone(UserCardData target) {
            if (m_moveZone.Count == 0) {
                return (true);
            }
            return (target.IsMatch("move_zone_in", m_moveZone.ToArray()));
        }

        private bool IsMatchMoveSpeed(UserCardData target) {
            if (m_moveSpeed.Count == 0) {
                return (true);
            }
            return (target.IsMatch("move_speed_in", m_moveSpeed.ToArray()));
        }

        /// <summary>
        /// Last check in IsMatch; like the others, it runs only when every earlier criterion has
        /// passed.
        /// </summary>
        private bool IsMatchAbilityCategory(UserCardData target) {
            if (m_abilityCategory.Count == 0) {
                return (true);
            }
            return (target.IsMatch("has_ability_category_in", m_abilityCategory.ToArray()));
        }
    }
}
