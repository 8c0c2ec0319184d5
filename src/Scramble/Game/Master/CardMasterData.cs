using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

using Scramble.Lib.Api;
using Scramble.Stub.MasterAccessor;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Card master data.
	/// </summary>
	[Serializable]
	public class CardMasterData : AbstractData
	{
		#region serialize field
		//=============================================
		// アセットバンドルから受け取る部分
		//=============================================

		/// <summary>The identifier.</summary>
		[SerializeField]
		public int id;

		/// <summary>The name.</summary>
		[SerializeField]
		public string name;

		/// <summary>The name of the sub.</summary>
		[SerializeField]
		public string sub_name;

		/// <summary>The description.</summary>
		[SerializeField]
		public string description;

		/// <summary>The description of the sub.</summary>
		[SerializeField]
		public string sub_description;

		/// <summary>How to obtain.</summary>
		[SerializeField]
		public string how_to_obtain;

		/// <summary>The name of the illustrator.</summary>
		[SerializeField]
		public string illustrator_name;

		/// <summary>The name of the character voice.</summary>
		[SerializeField]
		public string character_voice_name;

		/// <summary>The show_target_area.</summary>
		[SerializeField]
		private int show_target_area;

		/// <summary>The se_file_path.</summary>
		[SerializeField]
		public string se_file_path;

		/// <summary>The is_single_ban.</summary>
		[SerializeField]
		public bool is_single_ban;

		/// <summary>コロシアム/闘技場:ban</summary>
		[SerializeField]
		public bool is_battle_ban;

		/// <summary>CardType</summary>
		[SerializeField]
		public int card_type;

		/// <summary>Rarity</summary>
		[SerializeField]
		public int rarity;

		/// <summary>The lord_id.</summary>
		[SerializeField]
		public int lord_id;

		/// <summary>The cost.</summary>
		[SerializeField]
		public int cost;

		/// <summary>The sortie_range.</summary>
		[SerializeField]
		public int sortie_range;

		///	<summary>The sortie_count.</summary>
		[SerializeField]
		public int sortie_count;

		/// <summary>The standby_time.</summary>
		[SerializeField]
		public float standby_time;

		/// <summary>The card_exp_table_id.</summary>
		[SerializeField]
		public int card_exp_table_id;

		/// <summary>The composite_exp.</summary>
		[SerializeField]
		public int composite_exp;

		/// <summary>The sell_price.</summary>
		[SerializeField]
		public int sell_price;

		/// <summary>The evolution material identifier list.</summary>
		private int[] m_evolution_material_id_list;

		/// <summary>image_path</summary>
		[SerializeField]
		public string image_path;

		/// <summary>thumbnail_image_path</summary>
		[SerializeField]
		public string thumbnail_image_path;

		/// <summary>small_image_path</summary>
		[SerializeField]
		public string small_image_path; // 小サイズ画像

		/// <summary>middle_image_path</summary>
		[SerializeField]
		public string middle_image_path; // 中サイズ画像

		/// <summary>middle_limitbreak_image_path</summary>
		[SerializeField]
		public string middle_limitbreak_image_path; // 中サイズ画像

		/// <summary>large_image_path</summary>
		[SerializeField]
		public string large_image_path;

		/// <summary>The large limitbreak image path.  </summary>
		[SerializeField]
		public string large_limitbreak_image_path;

		/// <summary>The collabo logo image path.  </summary>
		public string collabo_logo_image_path;

		/// <summary>The collabo background image path.  </summary>
		public string collabo_bg_image_path;

		/// <summary>カットイン演出ID</summary>
		[SerializeField]
		public int cutin_effect_id;

		/// <summary>The arena_rank.</summary>
		[SerializeField]
		public int arena_rank;

		/// <summary>The unit_detail_table_id.</summary>
		[SerializeField]
		public int unit_detail_table_id;

		/// <summary>The released_at.</summary>
		[SerializeField]
		public string released_at;

		/// <summary>実装優先フラグ</summary>
		[SerializeField]
		public bool is_precedence;

		/// <summary>未所持時に表示しないフラグ</summary>
		[SerializeField]
		public bool is_unowned_hide;
		#endregion

		//=============================================
		// 変換して使う部分
		//=============================================
		/// <summary>The unit master list cache.</summary>
		private static UnitMasterList m_sUnitListCache;
		
		/// <summary>The flavor text master list cache.</summary>
		private static FlavorTextMasterList m_sFlavorTextListCache;
		
		/// <summary>The role text master list cache.</summary>
		private static MultiDataList m_sRoleTextListCache;

		#region property
		// プロパティ
		public override string PrimaryKey { get { return this.id.ToString(); } }

		// カードタイプ
		public eCardType card_type_enum { get { return (eCardType)this.card_type; } }

		// 使用できるカードかどうか
		public bool isServant { get { return eCardType.SERVANT == this.card_type_enum; } }
		public bool isArtifact { get { return eCardType.ARTIFACT == this.card_type_enum; } }
		public bool isMagic { get { return eCardType.MAGIC == this.card_type_enum; } }
		public bool isExperienceMaterial { get { return eCardType.EXPERIENCE == this.card_type_enum; } }
		public bool isEvolutionMaterial { get { return eCardType.EVOLUTION == this.card_type_enum; } }

		/// <summary>
		/// Playable covers only servant, artifact and magic cards; material cards and LORD_SPELL
		/// are excluded.
		/// </summary>
		public bool isPlayable { get { return (this.isServant || this.isArtifact || this.isMagic); } }
		/// <summary>
		/// Mixable adds experience materials to the playable types, but evolution materials and
		/// LORD_SPELL stay excluded.
		/// </summary>
		public bool isMixable { get { return (this.isServant || this.isArtifact || this.isMagic || this.isExperienceMaterial); } }

		public eRarity rarity_enum { get { return (eRarity)this.rarity; } }
		#endregion

		/// <summary>
		/// 指定した潜在覚醒の数に対応する最大レベルを返します
		/// </summary>
		/// <param name="limitBreakCount">Limit break level.</param>
		public int GetLimitBreakMaxLevel(int limitBreakCount)
		{
			// The level cap is 15 plus one per limit break, so 0 breaks gives 15 and 10 breaks
			// gives 25.
			return 15 + limitBreakCount;
		}
		public int GetMaxLevel()
		{
			// Ten limit breaks is treated as the ceiling, so this is always 25.
			return GetLimitBreakMaxLevel(10);
		}

		/// <summary>
		/// 進化素材カード ID リストを取得する
		/// </summary>
		public int[] evolution_material_id_list
		{
			get
			{
				// Nothing fills this list, so the first read caches an empty array and every later
				// read returns that same empty array.
				if (this.m_evolution_material_id_list == null)
				{
					List<int> collect = new List<int>();
					this.m_evolution_material_id_list = collect.ToArray();
				}
				return this.m_evolution_material_id_list;
			}
		}

		// Servant系の情報
		#region ServantInfo
		/// <summary>The release at date.</summary>
		public System.DateTime ReleaseAtDate
		{
			get
			{
				// DateTime.Parse throws on a null or unparsable released_at, and the result
				// depends on the current culture's date format.
				return System.DateTime.Parse(this.released_at);
			}
		}

		/// <summary>Gets the card record.</summary>
		/// <returns>The card record.</returns>
		public CardRecord GetCardRecord()
		{
			return CardRecord.Create(this.id);
		}

		public enum eSpellCategory : int
		{
			NONE		= 0,
			ATTACK		= 1,
			HEAL		= 2,
			BUFF		= 3,
			DEBUFF		= 4,
			SPECIAL		= 5,
			LIFT		= 6,
			JAMMING		= 7,
			MOVE		= 8,
			ART_ATTACK	= 101,
			ART_SUMMON	= 102,
		}

		/// <summary>Determines whether this instance is target area show.</summary>
		/// <returns><c>true</c> if this instance is target area show; otherwise, <c>false</c>.</returns>
		public bool IsTargetAreaShow()
		{
			return (show_target_area == 1) ? true : false;
		}

		/// <summary>Gets the unit master.</summary>
		/// <returns>The unit master.</returns>
		public UnitMasterData GetUnitMaster()
		{
			ServerDataPool _server = ServerDataPool.Instance;
			// The unit list is cached in a static field shared by all cards, so a list reloaded
			// into ServerDataPool later is not seen here.
			if (m_sUnitListCache == null)
			{
				m_sUnitListCache = _server.GetList(ServerDataPool.eDataType.UnitMasterData) as UnitMasterList;
			}
			// The unit is looked up by this card's own id, and a missing unit master gives null,
			// which callers such as GetHp dereference.
			return m_sUnitListCache.Search(this.GetUnitID().ToString()) as UnitMasterData;
		}

		/// <summary>Gets master of flavor text.</summary>
		/// <returns>The flavor text master.</returns>
		public string GetFlavorTextMaster()
		{
			ServerDataPool _server = ServerDataPool.Instance;
			// The static flavor text cache, like the unit cache, is filled once and kept for the
			// process lifetime.
			if (m_sFlavorTextListCache == null)
			{
				m_sFlavorTextListCache = _server.GetList(ServerDataPool.eDataType.FlavorTextMasterData) as FlavorTextMasterList;
			}
			FlavorTextMasterData _data = m_sFlavorTextListCache.Search(this.GetFlavorTextID().ToString()) as FlavorTextMasterData;
			// A card without flavor text shows an empty string rather than null.
			if (_data == null)
				return string.Empty;
			return _data.flavor_text_multiline;
		}

		/// <summary>Gets master of role text.</summary>
		/// <returns>The role text master.</returns>
		public RoleTextMasterData GetRoleTextMaster()
		{
			ServerDataPool _server = ServerDataPool.Instance;
			if (m_sRoleTextListCache == null)
			{
				// Role texts are kept in a generic MultiDataList, so each result is cast to
				// RoleTextMasterData.
				m_sRoleTextListCache = _server.GetList(ServerDataPool.eDataType.RoleTextMasterData) as MultiDataList;
			}
			// A missing role text returns null, which the servant_category search treats as no
			// match.
			RoleTextMasterData _data = m_sRoleTextListCache.Search(this.GetRoleTextID().ToString()) as RoleTextMasterData;
			if (_data == null)
				return null;
			return _data;
		}

		/// <summary>Gets the rarity.</summary>
		/// <returns>The rarity.</returns>
		public eRarity GetRarity()
		{
			return (eRarity)this.rarity;
		}

		/// <summary>Gets the max level now.</summary>
		/// <returns>The max level now.</returns>
		/// <param name="limitbreaks">Limitbreaks.</param>
		public int GetMaxLevelNow(int limitbreaks)
		{
			return GetLimitBreakMaxLevel(limitbreaks);
		}
		#endregion

		/// <summary>Determines whether this instance is match the specified searchObject obj.</summary>
		/// <returns><c>true</c> if this instance is match the specified searchObject obj; otherwise, <c>false</c>.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// The result stays false for any key not handled below, so an unknown search key never
			// matches.
			bool _result = false;
			switch (searchObject)
			{
				case "id":
					// obj must be a boxed int here; another type makes the unboxing cast throw.
					_result = (((int)obj) == this.id) ? true : false;
					break;
				case "rarity":
					// The single-value cases cast obj directly and throw if it is not the matching
					// enum, while the _in cases use "as" and treat a wrong type as null, which
					// gives no match.
					return IsMatchRarity((eRarity)obj);
				case "rarity_in":
					return IsMatchRarityIn(obj as eRarity[]);
				case "attacktype":
					return IsMatchCardAttackType((eCardAttackType)obj);
				case "attacktype_in":
					return IsMatchCardAttackTypeIn(obj as eCardAttackType[]);
				case "cardtype":
					return IsMatchCardType((eCardType)obj);
				case "cardtype_in":
					return IsMatchCardTypeIn(obj as eCardType[]);
				case "playable":				// 使用できるカードかどうか
					return this.isPlayable;
				case "mixable":					// 合成できるカードかどうか
					return this.isMixable;
				case "evolutionable":			// 進化素材に利用できるカードかどうかなど
					// No card counts as evolution material in this search, whatever its card_type.
					return false;

				// SERVANT系
				case "kind":
				// Unit-trait keys are passed through unchanged to the unit master with the same
				// key and value.
				case "kind_in":
				case "attack_target":
				case "attack_target_in":
				case "move_zone":
				case "move_zone_in":
				case "move_speed":
				case "move_speed_in":
					return this.GetUnitMaster().IsMatch(searchObject, obj);

				case "has_ability_category":
					UnitAbilityMasterData.AbilityCategory _ac = (UnitAbilityMasterData.AbilityCategory)obj;
					// The card's rarity is passed along because ability availability is checked
					// against it.
					return this.GetUnitMaster().HasAbilityCategory(_ac, this.rarity);
				case "has_ability_category_in":
					UnitAbilityMasterData.AbilityCategory[] _acs = obj as UnitAbilityMasterData.AbilityCategory[];
					return this.GetUnitMaster().HasAbilityCategory(_acs, this.rarity);

				case "servant_category":
				case "servant_category_in":
					RoleTextMasterData _role = this.GetRoleTextMaster();
					return _role != null && _role.IsMatch(searchObject, obj);
			}
			return _result;

		}

		/// <summary>Determines whether this instance is match rarity the specified target.</summary>
		/// <returns><c>true</c> if this instance is match rarity the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchRarity(eRarity target)
		{
			return this.rarity_enum == target;
		}

		/// <summary>Determines whether this instance is match rarity in the specified target.</summary>
		/// <returns><c>true</c> if this instance is match rarity in the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchRarityIn(eRarity[] target)
		{
			if (target == null)
			{
				return false;
			}

			// Matching any element of the list is enough, and an empty array matches nothing.
			for(int i = 0; i < target.Length; ++i)
			{
				if (this.IsMatchRarity(target[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Determines whether this instance is match card attack type the specified target.</summary>
		/// <returns><c>true</c> if this instance is match card attack type the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchCardAttackType(eCardAttackType target)
		{
			// Each check builds a new CardRecord, so an _in search with several attack types
			// creates one record per element.
			return this.GetCardRecord().GetCardAttackType() == target;
		}

		/// <summary>Determines whether this instance is match card attack type in the specified target.</summary>
		/// <returns><c>true</c> if this instance is match card attack type in the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchCardAttackTypeIn(eCardAttackType[] target)
		{
			if (target == null)
			{
				return false;
			}

			for(int i = 0; i < target.Length; ++i)
			{
				if (this.IsMatchCardAttackType(target[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Determines whether this instance is match card type the specified target.</summary>
		/// <returns><c>true</c> if this instance is match card type the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchCardType(eCardType target)
		{
			return this.card_type_enum == target;
		}

		/// <summary>Determines whether this instance is match card type in the specified target.</summary>
		/// <returns><c>true</c> if this instance is match card type in the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		private bool IsMatchCardTypeIn(eCardType[] target)
		{
			if (target == null)
			{
				return false;
			}

			for(int i = 0; i < target.Length; ++i)
			{
				if (this.IsMatchCardType(target[i]))
				{
					return true;
				}
			}
			return false;
		}

		//--------------------------------------------------------------------------------------
		//　合成コスト
		//--------------------------------------------------------------------------------------
		#region 合成コスト

		/// <summary>Gets the composite material get exp.</summary>
		/// <returns>The composite material get exp.</returns>
		/// <param name="card">Card.</param>
		/// <param name="eKind">KIND</param>
		/// <param name="sameConf">Same conf.</param>
		/// <param name="eventConf">Event conf.</param>
		/// <param name="successConf">Success conf.</param>
		public int GetCompositeMaterialGetExp(UserCardData card, UnitMasterData.eKind eKind, float sameConf, float eventConf, float successConf)
		{
			ServerDataPool _server = ServerDataPool.Instance;
			int _result = 0;
			int _mstCompExp = 0;
			float _lvConf = 0;
			float _exCostConf = 0;
			ConstantMasterData _data = null;

			// The base exp comes from the material card's own master, not from this instance.
			_mstCompExp = card.GetCardMaster().composite_exp;
			string _request = "card_composite_level_coefficient";
			_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search(_request) as ConstantMasterData;
			_lvConf = float.Parse(_data.value, CultureInfo.InvariantCulture);

			// The coefficient key ends in the material card's cost, for example cost 3 reads
			// card_composite_exp_cost_coefficient3, and a cost with no such constant leaves _data
			// null.
			_request = "card_composite_exp_cost_coefficient" + CardMasterData.GetMaster(card.card_id).cost;
			_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search(_request) as ConstantMasterData;
			_exCostConf = float.Parse(_data.value, CultureInfo.InvariantCulture);

			
			// Only experience-material cards whose kind matches replace sameConf with the server's
			// same-kind bonus rate; all other cards keep the value the caller passed.
			if(IsExperience(card))
			{
			if(ExperienceKindCheck(card, eKind))
			{
			sameConf = GetExperienceKindConf(card, eKind);
			}
			}
			

			// Exp grows linearly from level 1: with composite_exp 100, level 5, level coefficient
			// 0.5, cost coefficient 1 and all multipliers 1, the result is floor(100 +
			// 4*0.5*100*1) = 300.
			_result = Mathf.FloorToInt((_mstCompExp + (card.level - 1) * _lvConf * _mstCompExp * _exCostConf) * sameConf * eventConf * successConf);

			return _result;
		}

		/// <summary>Determines whether this instance is experience the specified card.</summary>
		/// <returns><c>true</c> if this instance is experience the specified card; otherwise, <c>false</c>.</returns>
		/// <param name="card">Card.</param>
		private bool IsExperience(UserCardData card)
		{
			// The literal 4 is eCardType.EXPERIENCE.
			return (card.GetCardMaster().card_type == 4) ? true : false;
		}

		/// <summary>Experience同種を取得する</summary>
		/// <param name="card">Card.</param>
		/// <param name="ekind">KIND</param>
		private float GetExperienceKindConf(UserCardData card, UnitMasterData.eKind ekind)
		{
			float _result = 0.0f;
			ConstantMasterData _data = null;

			// The card and kind arguments are not used, so every matching card gets the same
			// server-wide bonus rate.
			_data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_same_kind_bonus_rate") as ConstantMasterData;
			_result = float.Parse(_data.value, CultureInfo.InvariantCulture);

			return _result;
		}

		/// <summary>Experience同種確認</summary>
		/// <param name="card">Card.</param>
		/// <param name="ekind">KIND</param>
		private bool ExperienceKindCheck(UserCardData card, UnitMasterData.eKind ekind)
		{
			bool _result = false;

			// These ids restrict the bonus to one unit kind each; any other experience card id
			// gets the bonus for every kind.
			switch(card.GetCardMaster().id)
			{	
					case 1900:
						if(ekind == UnitMasterData.eKind.JINJYU)
						{
							_result = true;
						}
						break;

					case 2900:
						if(ekind == UnitMasterData.eKind.GOD)
						{
							_result = true;
						}
						break;

					case 3900:
						if(ekind == UnitMasterData.eKind.DEVIL)
						{
							_result = true;
						}
						break;

					case 4900:
						if(ekind == UnitMasterData.eKind.SEAMONSTER)
						{
							_result = true;
						}
						break;

					case 5900:
						if(ekind == UnitMasterData.eKind.UNDEAD)
						{
							_result = true;
						}
						break;

					default:
						_result = true;
						break;		
			}
			return _result;
		}

		/// <summary>Gets the composite origin consumption gold.</summary>
		/// <returns>The composite origin consumption gold.</returns>
		/// <param name="_rarity">Rarity.</param>
		private int GetCompositeOriginConsumptionGold(CardMasterData.eRarity _rarity)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			ConstantMasterData _data = null;

			// Rarities with no case here, NONE for example, fall through and cost 0.
			switch (_rarity)
			{
				case CardMasterData.eRarity.NORMAL:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_base_cost1") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.UNCOMMON:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_base_cost2") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.RARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_base_cost3") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.SUPERRARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_base_cost4") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.ULTIMATERARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_base_cost5") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
			}
			return _result;
		}

		/// <summary>Gets the composite material consumption gold.</summary>
		/// <returns>The composite material consumption gold.</returns>
		/// <param name="_rarity">Rarity.</param>
		private int GetCompositeMaterialConsumptionGold(CardMasterData.eRarity _rarity)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			ConstantMasterData _data = null;

			// Material cost also falls back to 0 for rarities without a case.
			switch (_rarity)
			{
				case CardMasterData.eRarity.NORMAL:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_material_cost1") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.UNCOMMON:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_material_cost2") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.RARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_material_cost3") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.SUPERRARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_material_cost4") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.ULTIMATERARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_material_cost5") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
			}
			return _result;
		}

		/// <summary>Gets the composite cost exp.</summary>
		/// <returns>The composite cost exp.</returns>
		public float GetCompositeCostExp()
		{
			float _result = 0f;
			ServerDataPool _server = ServerDataPool.Instance;
			ConstantMasterData _data = null;
			// Only costs 1 to 10 have coefficients; any other cost gives 0, which removes the
			// level-based exp growth in formulas that use it.
			switch (this.cost)
			{
				case 1:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient1") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 2:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient2") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 3:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient3") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 4:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient4") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 5:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient5") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 6:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient6") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 7:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient7") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 8:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient8") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 9:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient9") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				case 10:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_composite_exp_cost_coefficient10") as ConstantMasterData;
					_result = float.Parse(_data.value, CultureInfo.InvariantCulture);
					break;
				default:

					break;
			}
			return _result;
		}

		/// <summary>Gets the composite consumption gold.</summary>
		/// <returns>The composite consumption gold.</returns>
		/// <param name="level">レベル</param>
		/// <param name="rarity">レアリティ</param>
		/// <param name="materialCount">消費数</param>
		public int GetCompositeConsumptionGold(int level, CardMasterData.eRarity rarity, int materialCount)
		{
			int _result = 0;
			int _orign = GetCompositeOriginConsumptionGold(rarity);
			int _material = GetCompositeMaterialConsumptionGold(rarity);

			// Gold cost is the base plus level times material count times the per-material rate:
			// base 100, level 3, 2 materials and rate 10 give 100 + 3*2*10 = 160.
			_result = _orign + (level * materialCount * _material);

			return _result;
		}	
		#endregion

		//--------------------------------------------------------------------------------------
		//　進化コスト
		//--------------------------------------------------------------------------------------
		#region 進化コスト

		/// <summary>Gets the evolution origin consumption gold.</summary>
		/// <returns>The evolution origin consumption gold.</returns>
		/// <param name="_rarity">Rarity.</param>
		private int GetEvolutionOriginConsumptionGold(CardMasterData.eRarity _rarity)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			ConstantMasterData _data = null;

			// Rarities without a case, like NONE, return 0.
			switch (_rarity)
			{
				case CardMasterData.eRarity.NORMAL:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_base_cost1") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.UNCOMMON:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_base_cost2") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.RARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_base_cost3") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.SUPERRARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_base_cost4") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.ULTIMATERARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_base_cost5") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
			}
			return _result;
		}

		/// <summary>Gets the evolution material consumption gold.</summary>
		/// <returns>The evolution material consumption gold.</returns>
		/// <param name="_rarity">Rarity.</param>
		private int GetEvolutionMaterialConsumptionGold(CardMasterData.eRarity _rarity)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			ConstantMasterData _data = null;

			switch (_rarity)
			{
				case CardMasterData.eRarity.NORMAL:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_material_cost1") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.UNCOMMON:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_material_cost2") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.RARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_material_cost3") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.SUPERRARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_material_cost4") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
				case CardMasterData.eRarity.ULTIMATERARE:
					_data = _server.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("card_evolution_material_cost5") as ConstantMasterData;
					_result = int.Parse(_data.value);
					break;
			}
			return _result;
		}

		/// <summary>Gets the evolution consumption gold.</summary>
		/// <returns>The evolution consumption gold.</returns>
		public int GetEvolutionConsumptionGold()
		{
			int _result = 0;
			// Always returns 0; the evolution gold helpers above are not called from here.
			return _result;
		}
		#endregion

		//--------------------------------------------------------------------------------------
		//　レベル／経験値
		//--------------------------------------------------------------------------------------
		#region レベル／経験値 
	
		/// <summary>Gets the max exp.</summary>
		/// <returns>The max exp.</returns>
		/// <param name="level">Level.</param>
		public int GetMaxExp(int level)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			// The exp required is found by a linear scan for the row whose level equals the
			// argument, and a level with no row returns 0.
			CardExpTableMasterData[] _expTableDatas = _server.GetList(ServerDataPool.eDataType.CardExpTableMasterData).SearchAll("card_exp_table_id", this.card_exp_table_id) as CardExpTableMasterData[];	//経験値テーブルを検索
			foreach(CardExpTableMasterData _data in _expTableDatas)
			{
				if(_data.level == level)
				{
					_result = _data.exp;
					break;
				}
			}
			return _result;
		}

		/// <summary>Gets the max exp.</summary>
		/// <returns>The max exp.</returns>
		/// <param name="cardId">Card identifier.</param>
		/// <param name="level">Level.</param>
		public static int GetMaxExp(int cardId, int level)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			// GetMaster returns an empty CardMasterData for an unknown id, so that lookup uses
			// table id 0 instead of throwing.
			CardExpTableMasterData[] _expTableDatas = _server.GetList(ServerDataPool.eDataType.CardExpTableMasterData).SearchAll("card_exp_table_id", CardMasterData.GetMaster(cardId).card_exp_table_id) as CardExpTableMasterData[];	//経験値テーブルを検索
			foreach(CardExpTableMasterData _data in _expTableDatas)
			{
				if(_data.level == level)
				{
					_result = _data.exp;
					break;
				}
			}
			return _result;
		}

		/// <summary>Gets the preview level.</summary>
		/// <returns>The preview level.</returns>
		/// <param name="exp">Exp.</param>
		/// <param name="maxLevel">Max level.</param>
		public int GetPreviewLevel(int exp, int maxLevel)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			CardExpTableMasterData[] _expTableDatas = _server.GetList(ServerDataPool.eDataType.CardExpTableMasterData).SearchAll("card_exp_table_id", this.card_exp_table_id) as CardExpTableMasterData[];	//経験値テーブルを検索
			// This assumes the rows are in ascending exp order, since the first row whose exp
			// exceeds the given amount decides the level: rows (1,0),(2,100),(3,250) and exp 120
			// give 3-1 = 2.
			foreach(CardExpTableMasterData _data in _expTableDatas)
			{
				if (exp < _data.exp)
				{
					_result = _data.level - 1;
					break;
				}
				_result = _data.level;
			}
			// If exp reaches every row, the result is the last row's level; the clamp only lowers
			// values above maxLevel.
			if (maxLevel < _result)
				_result = maxLevel;
			return _result;
		}

		/// <summary>Gets the level.</summary>
		/// <returns>The level.</returns>
		/// <param name="cardId">Card identifier.</param>
		/// <param name="exp">Exp.</param>
		public static int GetLevel(int cardId, int exp)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			CardExpTableMasterData[] _expTableDatas = _server.GetList(ServerDataPool.eDataType.CardExpTableMasterData).SearchAll("card_exp_table_id", CardMasterData.GetMaster(cardId).card_exp_table_id) as CardExpTableMasterData[];	//経験値テーブルを検索
			foreach(CardExpTableMasterData _data in _expTableDatas)
			{
				// Works the same way as GetPreviewLevel but without a cap, and exp past the last
				// row also gives the last row's level.
				if (_data.exp > exp)
				{
					_result = _data.level - 1;
					break;
				}
				_result = _data.level;
			}
			return _result;
		}

		/// <summary>Gets the hp.</summary>
		/// <returns>The hp.</returns>
		/// <param name="cardId">Card identifier.</param>
		/// <param name="level">Level.</param>
		public static int GetHp(int cardId, int level)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			CardMasterData _cardMst = GetMaster(cardId);
			UnitMasterData _unitMst = _cardMst.GetUnitMaster();

			int _maxLv = _unitMst.GetMaxLevel();
			// The range is multiplied before dividing by the level span, so level 1 gives the base
			// and the max level gives the max.
			_result = _unitMst.base_hp + (_maxLv > 1 ? (_unitMst.max_hp - _unitMst.base_hp) * (level - 1) / (_maxLv - 1) : 0);
				 
			return _result;
		}

		/// <summary>Gets the attack.</summary>
		/// <returns>The attack.</returns>
		/// <param name="cardId">Card identifier.</param>
		/// <param name="level">Level.</param>
		public static int GetAttack(int cardId, int level)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			CardMasterData _cardMst = GetMaster(cardId);
			UnitMasterData _unitMst = _cardMst.GetUnitMaster();

			int _maxLv = _unitMst.GetMaxLevel();
			// Uses the same step as HP.
			_result = _unitMst.attack_base + (_maxLv > 1 ? (_unitMst.attack_max - _unitMst.attack_base) * (level - 1) / (_maxLv - 1) : 0);
				 
			return _result;
		}

		/// <summary>Gets the destruction.</summary>
		/// <returns>The destruction.</returns>
		/// <param name="cardId">Card identifier.</param>
		/// <param name="level">Level.</param>
		public static int GetDestruction(int cardId, int level)
		{
			int _result = 0;
			ServerDataPool _server = ServerDataPool.Instance;
			CardMasterData _cardMst = GetMaster(cardId);
			UnitMasterData _unitMst = _cardMst.GetUnitMaster();

			int _maxLv = _unitMst.GetMaxLevel();
			// Uses the same step as HP.
			_result = _unitMst.destructive_base + (_maxLv > 1 ? (_unitMst.destructive_max - _unitMst.destructive_base) * (level - 1) / (_maxLv - 1) : 0);
				 
			return _result;
		}

		#endregion

		/// <summary>Gets the master.</summary>
		/// <returns>The master.</returns>
		/// <param name="primaryKey">Primary key.</param>
		public static CardMasterData GetMaster(int primaryKey)
		{
			CardMasterData _result = null;
			CardMasterList _table = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardMasterData) as CardMasterList;
			_result = _table.Search(primaryKey.ToString()) as CardMasterData;

			if (_result == null)
			{
				// An unknown key gives a new empty record with id 0 instead of null, so callers
				// never get null but may get default values.
				return new CardMasterData();
			}
			return _result;
		}

		//======================================================================================

		/// <summary>Gets the unit I.</summary>
		/// <returns>The unit I.</returns>
		public int GetUnitID()
		{
			// The unit, flavor text, role text and character ids all share the card id, so those
			// tables must use card ids as their keys.
			return this.id;
		}

		/// <summary>Gets the flavor text I.</summary>
		/// <returns>The flavor text I.</returns>
		public int GetFlavorTextID()
		{
			return this.id;
		}

		/// <summary>Gets the role text I.</summary>
		/// <returns>The role text I.</returns>
		public int GetRoleTextID()
		{
			return this.id;
		}

		/// <summary>Gets the character I.</summary>
		/// <returns>The character I.</returns>
		public int GetCharacterID()
		{
			return this.id;
		}

		/// <summary>Card Type</summary>
		public enum eCardType
		{
			/// <summary>None</summary>
			NONE = 0,
			/// <summary>サーバント</summary>
			SERVANT = 1,
			/// <summary>マジック</summary>
			MAGIC = 2,
			/// <summary>アーティファクト</summary>
			ARTIFACT = 3,
			/// <summary>経験値素材</summary>
			EXPERIENCE = 4,
			/// <summary>進化素材</summary>
			EVOLUTION = 5,
			/// <summary>EX必殺技カード</summary>
			LORD_SPELL = 6,
		}

		/// <summary>Rarity</summary>
		public enum eRarity
		{
			/// <summary>N-</summary>
			UNCOMMON = -1,
			/// <summary>None</summary>
			NONE = 0,
			/// <summary>N</summary>
			NORMAL = 1,
			/// <summary>R</summary>
			RARE = 2,
			/// <summary>SR</summary>
			SUPERRARE = 3,
			/// <summary>SSR</summary>
			ULTIMATERARE = 4,
		}

		/// <summary>Card Attack Type</summary>
		[System.Serializable]
		public enum eCardAttackType
		{
			/// <summary>None</summary>
			NONE = 0,
			/// <summary>単体攻撃</summary>
			SINGLE = 1,
			/// <summary>群体攻撃</summary>
			GROUP = 2,
			/// <summary>範囲攻撃</summary>
			RANGE = 3,
			/// <summary>無属性攻撃</summary>
			NON_ATTRIBUTE = 4,
		}
	}
}
