/*
 * Read-only view of one unit's master row at a fixed level and rarity. Create looks the row up
 * once, and each getter then reads one column, converting raw numbers to FFloat32 fixed point or
 * casting them to the master's enums. Stats that grow with level are computed from the stored
 * level together with the row's max level. Abilities are filtered through the row's active ability
 * list for the stored rarity, both for the records handed out and for the river movement checks.
 */
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
	/// <summary>
	/// ユニット情報: UnitMasterData at the level and birth rarity given to Create. Level-dependent
	/// stats are taken at that level, as UserCardData does.
	/// </summary>
	public class UnitRecord
	{
		/// <summary>GetTargetTeam の値: 自陣営を対象とする</summary>
		public static class TargetTeam
		{
			public const UnitMasterData.AttackTargetTeam REVERSE = UnitMasterData.AttackTargetTeam.FRIEND;
		}

		/// <summary>GetAttackType の値: 攻撃なし</summary>
		public static class AttackType
		{
			public const UnitMasterData.AttackKind Null = UnitMasterData.AttackKind.NONE;
		}

		/// <summary>
		/// Set once in the constructor and never replaced, so every getter reads the same row.
		/// </summary>
		private UnitMasterData m_master;
		private int m_level;
		private CardMasterData.eRarity m_rarity;

		private UnitRecord(int unitId, CardMasterData.eRarity rarity, int level)
		{
			// GetMaster never returns null: a missing id gives an empty row.
			m_master = UnitMasterData.GetMaster(unitId);
			m_rarity = rarity;
			m_level = level;
		}

		/// <summary>
		/// The only way to build a record; neither level nor rarity is range-checked here.
		/// </summary>
		public static UnitRecord Create(int unitId, CardMasterData.eRarity rarity, int level)
		{
			return new UnitRecord(unitId, rarity, level);
		}

		public int GetUnitId() { return m_master.id; }
		public string GetName() { return m_master.name; }
		public string GetPrefabName() { return m_master.prefab_name; }
		public UnitMasterData.UnitType GetUnitType() { return m_master.unit_type_enum; }
		public UnitMasterData.eKind GetRaceType() { return m_master.kind_enum; }
		/// <summary>
		/// A plain cast, so a number with no matching UnitSize member becomes an unnamed enum
		/// value.
		/// </summary>
		public UnitMasterData.UnitSize GetUnitSize() { return (UnitMasterData.UnitSize)m_master.unit_size; }
		public bool IsServant() { return GetUnitType() == UnitMasterData.UnitType.SERVANT; }
		public bool IsTower() { return GetUnitType() == UnitMasterData.UnitType.TOWER; }

		/// <summary>A unit of no size has no status display.</summary>
		public bool isCreateUI() { return GetUnitSize() != UnitMasterData.UnitSize.NONE; }
		public float GetUIHeight() { return m_master.gauge_y; }

		// 当たり判定
		public UnitMasterData.CollisionShapeType GetCollisionType() { return (UnitMasterData.CollisionShapeType)m_master.hit_shape_type; }
		public FFloat32 GetCollisionWidth() { return new FFloat32(m_master.hit_width); }
		public FFloat32 GetCollisionHeight() { return new FFloat32(m_master.hit_height); }
		public bool IsCollidable() { return m_master.hit_type; }
		public FFloat32 GetPositionCorrection() { return new FFloat32(m_master.position_correction); }
		public int GetBodyWeight() { return m_master.weight; }

		// 表示
		public bool CanPrefabScaling() { return m_master.scale > 0; }
		public FFloat32 GetScaleRatio() { return CanPrefabScaling() ? new FFloat32(m_master.scale) : FFloat32.kOne; }
		/// <summary>
		/// Any nonzero offset counts, whether positive or negative.
		/// </summary>
		public bool CanPrefabOffsetY() { return m_master.pos_y_offset != 0; }
		public FFloat32 GetPrefabImageOffsetY() { return new FFloat32(m_master.pos_y_offset); }
		public FFloat32 GetRiverDownY() { return new FFloat32(m_master.river_down_y); }
		public bool IsShowAreaSearch() { return m_master.show_area_type != 0; }

		// 移動
		public bool IsMovable() { return m_master.moveable != 0; }
		public bool IsMoveSky() { return m_master.action_type_enum == UnitMasterData.MoveZoneType.SKY; }
		public float GetMoveSpeed() { return m_master.move_speed; }
		/// <summary>
		/// Both river checks scan the active abilities for the stored rarity, so the same unit id
		/// can answer differently at another rarity.
		/// </summary>
		public bool IsJumpRiver() { return HasAbility(UnitAbilityMasterData.AbilityType.JUMP_RIVER); }
		public bool IsSwimRiver() { return HasAbility(UnitAbilityMasterData.AbilityType.SWIM); }

		// ステータス
		public int GetHp() { return m_master.GetHP(m_level, m_master.GetMaxLevel()); }
		public int GetBarrierHp() { return m_master.GetBarrierHP(m_level, m_master.GetMaxLevel()); }
		/// <summary>HP at the top level of the rarity (max level plus the rarity's level offset)</summary>
		public int GetTournamentMaxHp(CardMasterData.eRarity rarity) { return m_master.GetHP(m_master.GetMaxLevel() + UnitMasterData.GetLevelOffset(rarity), m_master.GetMaxLevel()); }
		public int GetAttackPower() { return m_master.GetAttackPower(m_level, m_master.GetMaxLevel()); }
		public int GetBreakPower() { return m_master.GetDestrutivePower(m_level, m_master.GetMaxLevel()); }

		// 攻撃
		public UnitMasterData.AttackKind GetAttackType() { return m_master.attack_type_enum; }
		public UnitMasterData.UnitAttackTargetPuttern GetUnitAttackTargetPuttern() { return (UnitMasterData.UnitAttackTargetPuttern)m_master.target_pattern; }
		/// <summary>
		/// True only for the SINGLE pattern; every other pattern counts as not single.
		/// </summary>
		public bool GetIsSingleTarget() { return GetUnitAttackTargetPuttern() == UnitMasterData.UnitAttackTargetPuttern.SINGLE; }
		public UnitMasterData.AttackTargetTeam GetTargetTeam() { return m_master.target_team_enum; }
		public UnitMasterData.AttackOrderType GetAttackOrderType() { return m_master.attack_order_type_enum; }
		public int GetAttackInterVal() { return m_master.attack_time; }
		public int GetDamageDelayTime() { return m_master.pre_attack_time; }
		public int GetNextTargetCoolTime() { return m_master.next_target_cool_time; }
		public FFloat32 GetSearchRadius() { return new FFloat32(m_master.search_range); }
		public bool IsAttackRotateFace() { return m_master.attack_rotate != 0; }
		public bool IsAttackRotateArea() { return m_master.range_rotate != 0; }
		public bool IsNotAttackSameTarget() { return m_master.is_not_attack_same_target; }
		public bool IsAttackGround() { return m_master.is_attack_ground; }
		public bool IsAttackSky() { return m_master.is_attack_sky; }
		public bool IsAttackInRiver() { return m_master.is_attack_in_river; }
		public bool IsAttackSwim() { return m_master.is_attack_on_river; }
		public bool IsShotCurve() { return m_master.shot_move_type_enum == UnitMasterData.ShotMoveType.CURVE; }
		public int GetAttackServantPriority() { return m_master.attack_priority_servant; }
		public int GetAttackFortPriority() { return m_master.attack_priority_fort; }
		public int GetAttackCampPriority() { return m_master.attack_priority_camp; }
		public int GetAttackTowerPriority() { return m_master.attack_priority_tower; }
		public int GetAttackAreaId() { return m_master.attack_range_id; }
		public int GetDamageAreaId() { return m_master.damage_range_id; }
		/// <summary>
		/// A damage_range_id of 0 means the unit has no damage area.
		/// </summary>
		public bool HasDamageRange() { return m_master.damage_range_id != 0; }
		/// <summary>
		/// Each call builds a new range record instead of reusing one.
		/// </summary>
		public AttackRangeRecord GetAttackAreaRecord() { return AttackRangeRecord.Create(m_master.attack_range_id); }
		public AttackRangeRecord GetDamageAreaRecord() { return AttackRangeRecord.Create(m_master.damage_range_id); }
		/// <summary>
		/// The minimum radius at index 0 of the damage area record, converted from a new record on
		/// every call.
		/// </summary>
		public FFloat32 GetDamageRadius() { return GetDamageAreaRecord().GetCircleRadiusMin(0); }

		// 生成・バフ
		public int GetSpawnUnitId() { return m_master.generate_unit_id; }
		public int GetResurrectUnitId() { return m_master.resurrect_unit_id; }
		public int GetBuffId() { return m_master.unit_buffer_id; }
		public int GetFinishUnitID() { return m_master.finish_unit_id; }
		public string GetFinishMovieName() { return m_master.finish_movie; }
		public string GetFinishFlavorText() { return m_master.finish_text; }
		public string GetCampBreakVoice() { return m_master.camp_break_voice; }

		// アビリティ
		public List<AbilityRecord> GetAbilities()
		{
			// A new list on every call, ordered like the row's active id list for this rarity;
			// each ability carries the record's level and rarity.
			List<AbilityRecord> abilities = new List<AbilityRecord>();
			foreach (int abilityId in m_master.GetActiveAbilityIdList((int)m_rarity))
			{
				abilities.Add(AbilityRecord.Create(abilityId, m_level, m_rarity));
			}
			return abilities;
		}

		public SingleAbilityMasterData GetSingleAbility() { return m_master.GetSingleAbility(); }

		private bool HasAbility(UnitAbilityMasterData.AbilityType type)
		{
			foreach (int abilityId in m_master.GetActiveAbilityIdList((int)m_rarity))
			{
				UnitAbilityMasterData ability = UnitAbilityMasterData.GetMaster(abilityId);
				// Ids with no ability row are skipped, so they never match any type.
				if (ability != null && ability.ability_type_enum == type)
				{
					return true;
				}
			}
			return false;
		}
	}
}
