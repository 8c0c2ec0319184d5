/*
 * Stores one unit's master record as serialized fields and derives typed enum views, display
 * strings and per-level values from it. Getters cast the raw int fields straight to the nested
 * enums without range checks, so a stored value with no named member comes through as an unnamed
 * enum value and the text getters map it to an empty string. HP, barrier, attack and destructive
 * values compound LEVEL_UP_STATUS_RATE once per level above 1, while effect time and effect value
 * interpolate linearly between a base and a max. Records are fetched from the shared
 * ServerDataPool unit list through GetMaster. Ability ids come from the eight unit_ability_id
 * slots, where 0 means an empty slot and slots 1 to 3 form the display set.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Game.Master
{
	/// <summary>ユニットのマスターデータ</summary>
	[System.Serializable]
	public class UnitMasterData : AbstractData
	{
		/// <summary>レベルアップ毎のステータス上昇率</summary>
		public static readonly FFloat32 LEVEL_UP_STATUS_RATE = new FFloat32( 1.05f );

		/// <summary>攻撃種別</summary>
		public enum AttackKind
		{
			NONE = 0,			// なし
			DIRECT,				// 単体攻撃
			SPAWN_SHOT,			// スポーンショット
			BUFF,				// バフ
			SHOT,				// ショット
			CAMP,				// キャンプ
			CREATE_SOON_BUFF,	// 即時生成バフ
			MAGIC_RANGE,		// 範囲魔法攻撃
			DISTANCE_CREATE,	// 設置物
			/// <summary>
			/// Has the same value 0 as NONE, so a cast from 0 compares equal to both names, and one
			/// switch cannot hold case labels for both.
			/// </summary>
			SELFBOMB = NONE,	// 自爆 (攻撃を持たない)

		}

		/// <summary>攻撃対象順序</summary>
		public enum AttackOrderType
		{
			NEAR_POS = 0,		// 近い順
			HIGH_HP,			// HPが高い順
			DAMAGE_BIG,			// ダメージが高い順
			/// <summary>
			/// Alias of NEAR_POS (value 0), so stored data cannot tell the two apart.
			/// </summary>
			NEAR_DISTANCE = NEAR_POS,	// 近い順
		}

		/// <summary>攻撃対象チーム</summary>
		public enum AttackTargetTeam
		{
			FRIEND = 0,			// 味方
			ENEMY,				// 敵
			NONE,				// 未設定
		}
		
		/// <summary>攻撃対象種別</summary>
		public enum AttackTargetType
		{
			/// <summary>
			/// Starts at -1, so a stored 0 means GROUND and 3 means GROUND_SKY_RIVER.
			/// </summary>
			NONE = -1,		// 未設定
			GROUND,			// 地上のみ
			GROUND_SKY,		// 地上/空
			GROUND_RIVER,	// 地上/水中
			GROUND_SKY_RIVER// 地上/空/水中
		}

		/// <summary>当たり判定に使用する形状</summary>
		public enum CollisionShapeType
		{
			CIRCLE,			// 円
			RECTANGLE,		// 矩形
		}

		/// <summary>移動速度種別</summary>
		public enum MoveSpeedType
		{
			NONE = -1,		// 値なし
			/// <summary>
			/// NOT_MOVE is 1, which makes VERY_SLOW 2 through VERY_FAST 6; no member has the value
			/// 0.
			/// </summary>
			NOT_MOVE = 1,	// 移動しない
			VERY_SLOW,		// 超おそい
			SLOW,			// おそい
			NORMAL,			// ふつう
			FAST,			// はやい
			VERY_FAST,		// 超はやい
		}

		/// <summary>移動する領域の種類</summary>
		public enum MoveZoneType
		{
			NONE = -1,	// 未設定
			GROUND = 0,	// 地上
			SKY,		// 空
		}

		/// <summary>射出型ショットの射出方式</summary>
		public enum ShotMoveType
		{
			NONE = 0,
			STRAIGHT,	// 直線
			CURVE,		// 曲線
		}

		/// <summary>ターゲットパターン</summary>
		public enum UnitAttackTargetPuttern
		{
			NONE = 0,			// 指定なし
			SINGLE,				// 単体
			AREA,				// 範囲
			CANCELLATION_AREA	// 相殺範囲
		}
		
		/// <summary>サイズ</summary>
		public enum UnitSize
		{
			NONE = 0,		// 設定なし
			SMALL,			// 小
			MEDIUM,			// 中
			LARGE,			// 大
			EXTRA_SMALL,	// 特小
		}
		
		/// <summary>ユニット種別</summary>
		public enum UnitType
		{
			SERVANT = 0,		// サーヴァント
			MAGIC,				// 魔法
			TOWER,				// やぐら
			SHOT,				// 投擲
			CAMP,				// キャンプ
			FORT,				// 拠点

			/// <summary>
			/// Value 6; HEAL below is an alias for it, and SIDE_SHOT through BRIDGE continue at 7
			/// to 11.
			/// </summary>
			NOT_USE,			// 未使用
			SIDE_SHOT,			// 横撃ち
			LORDSPELL,			// 大魔法
			MAGIC_SHOT,			// 魔法撃ち
			CAMP_WALL,			// キャンプ壁
			BRIDGE,				// 橋

			// 旧名
			UNIT = SERVANT,
			UNIT_GENERAL = SERVANT,
			SOLDIER = SERVANT,
			BACHELOR = SERVANT,
			HEAL = NOT_USE,
		}

		/// <summary>サーヴァント攻撃優先度 (attack_priority_servant の値)</summary>
		public static class AttackServantPriortyType
		{
			/// <summary>
			/// Compared against attack_priority_servant, which is a plain int field and not an
			/// enum.
			/// </summary>
			public const int ATTACK_TOWER = 0;	// サーヴァントを狙わず建物を攻撃
		}

		/// <summary>種別</summary>
		public enum eKind
		{
			NONE	= 0,
			JINJYU	= 1,
			GOD		= 2,
			DEVIL	= 3,
			SEAMONSTER = 4,
			UNDEAD = 5,		///< アンデッド

		}

		/// <summary>
		/// Serialized master columns follow; the int ones are read through the *_enum getters
		/// below, which cast without validation.
		/// </summary>
		[SerializeField]				public int id;
		[SerializeField]				public string name;
		[SerializeField]				public string prefab_name;
		[SerializeField]				public int kind;										///< 種別
		[SerializeField]				public int unit_size;
		[SerializeField]				public float pos_y_offset;
		[SerializeField]				public int target_pattern;
		[SerializeField]				public int show_area_type;
		[SerializeField]				public int base_hp;
		[SerializeField]				public int max_hp;
		[SerializeField]				public int base_barrier_hp;
		[SerializeField]				public int max_barrier_hp;
		[SerializeField]				public bool hit_type;
		[SerializeField]				public int hit_shape_type;
		[SerializeField]				public float hit_width;
		[SerializeField]				public float hit_height;
		[SerializeField]				public float scale;
		[SerializeField]				public float position_correction;
		[SerializeField]				public int size;
		[SerializeField]				public int weight;
		[SerializeField]				public float gauge_y;
		[SerializeField]				public int finish_unit_id; ///< 設置ユニットの完成後のID
		[SerializeField]				public string finish_movie; ///< 完成ムービー
		[SerializeField]				public string finish_text;							///< 完成時シナリオテキスト
		[SerializeField]				public int unit_type;		///< ユニットの種類
		[SerializeField]				public int action_type;		///< アクション種別
		[SerializeField]				public int moveable;
		[SerializeField]				public float move_speed;
		[SerializeField]				public int attack_rotate;
		[SerializeField]				public int range_rotate;
		[SerializeField]				public float search_range;
		[SerializeField]				public int attack_range_id;
		[SerializeField]				public int damage_range_id;
		[SerializeField]				public int target_team;
		/// <summary>
		/// Private, unlike the other columns, but still serialized because of SerializeField; it is
		/// read only through attack_order_type_enum.
		/// </summary>
		[SerializeField]				int target_priority_type;
		[SerializeField]				public int attack_type;
		[SerializeField]				public bool is_attack_ground;
		[SerializeField]				public bool is_attack_sky;
		[SerializeField]				public bool is_attack_on_river;
		[SerializeField]				public bool is_attack_in_river;
		[SerializeField]				public int attack_base;
		[SerializeField]				public int attack_max;
		[SerializeField]				public int destructive_base;
		[SerializeField]				public int destructive_max;
		[SerializeField]				public int generate_unit_id;
		[SerializeField]				public int resurrect_unit_id;///< 蘇生ユニットのID
		[SerializeField]				public int unit_buffer_id;
		[SerializeField]				public int attack_target_type;
		[SerializeField]				public int pre_attack_time;
		[SerializeField]				public int attack_motion_time;
		[SerializeField]				public int attack_time;
		[SerializeField]				public int next_target_cool_time;
		[SerializeField]				public bool is_not_attack_same_target = false;
		/// <summary>
		/// Ability slots 1 to 8 default to 0, and every ability-list method below treats 0 as an
		/// empty slot and skips it.
		/// </summary>
		[SerializeField]				public int unit_ability_id1 = 0;
		[SerializeField]				public int unit_ability_id2 = 0;
		[SerializeField]				public int unit_ability_id3 = 0;
		[SerializeField]				public int unit_ability_id4 = 0;
		[SerializeField]				public int unit_ability_id5 = 0;
		[SerializeField]				public int unit_ability_id6 = 0;
		[SerializeField]				public int unit_ability_id7 = 0;
		[SerializeField]				public int unit_ability_id8 = 0;
		[SerializeField]				public string voice01_id;
		[SerializeField]				public string voice02_id;
		[SerializeField]				public string voice03_id;
		[SerializeField]				public string voice04_id;
		[SerializeField]				public string voice05_id;
		[SerializeField]				public string voice06_id;
		[SerializeField]				public string voice07_id;
		[SerializeField]				public string voice08_id;
		[SerializeField]				public string attack_motion_se_path;
		[SerializeField]				public string attack_hit_se_path;
		[SerializeField]				public string camp_break_voice;
		[SerializeField]				public string spawn_voice;
		[SerializeField]				public string attack_voice;
		[SerializeField]				public int attack_voice_interval_count;
		[SerializeField]				public string ability_voice;
		[SerializeField]				public string spawn_se;
		[SerializeField]				public string attack_se;
		[SerializeField]				public string ability_se;
		[SerializeField]				public string dead_se;
		[SerializeField]				public string move_se;
		[SerializeField]				public int move_se_interval;
		[SerializeField]				public int move_se_delay;
		[SerializeField]				public string limit_break_voice;
		[SerializeField]				public int attack_priority_camp;
		[SerializeField]				public int attack_priority_fort;
		[SerializeField]				public int attack_priority_tower;
		[SerializeField]				public int attack_priority_servant;
		[SerializeField]				public int single_ability_id1;
		[SerializeField]				public int single_ability_id2;
		[SerializeField]				public int single_ability_id3;
		[SerializeField]				public int single_ability_id4;
		[SerializeField]				public int single_ability_id5;
		[SerializeField]				public float river_down_y;
		[SerializeField]				public int shot_move_type;

		/// <summary>キャッシュ用アビリティID順一覧</summary>
		private int[]	m_GetAbilityIdListCache = null;
		/// <summary>キャッシュ用表示対象アビリティID順一覧</summary>
		private int[]	m_GeDisplaytAbilityIdListCache = null;
		
		/// <summary>
		/// The id in string form is the key that GetMaster passes to the list's Search.
		/// </summary>
		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		/// <summary>種別(Enum)</summary>
		public eKind kind_enum
		{
			// A plain cast, so a kind outside 0 to 5 yields an eKind value with no name, and
			// IsMatch's "kind" checks then match only that exact number.
			get { return (eKind)this.kind; }
		}

		/// <summary>攻撃対象数/攻撃対象パターン</summary>
		public int attack_target_count{
			// Returns target_pattern unchanged; attack_target_num_string reads 1 as single and any
			// other value as area.
			get{ return this.target_pattern; }
		}

		/// <summary>基礎HP値</summary>
		public int hp_base{
			get{ return this.base_hp; }
		}

		/// <summary>最大HP値</summary>
		public int hp_max{
			get{ return this.max_hp; }
		}

		/// <summary>基礎バリア値</summary>
		public int barrier_hp_base{
			get{ return this.base_barrier_hp; }
		}

		/// <summary>最大バリア値</summary>
		public int barrier_hp_max{
			get{ return this.max_barrier_hp; }
		}

		/// <summary>ユニット種別(Enum)</summary>
		public UnitType unit_type_enum
		{
			get { return (UnitType)this.unit_type; }
		}
		
		/// <summary>アクション種別(Enum)</summary>
		public MoveZoneType action_type_enum
		{
			// action_type is read as a MoveZoneType, so 0 is ground, 1 is sky and -1 is unset.
			get { return (MoveZoneType)this.action_type; }
		}

		/// <summary>アクション種別(テキスト)</summary>
		public string action_type_string{
			get{
				// Any value other than GROUND or SKY, including NONE, gives an empty string.
				switch( action_type_enum )
				{
				case MoveZoneType.GROUND:	return "地上";
				case MoveZoneType.SKY:		return "空中";
				default:					return string.Empty;
				}
			}
		}
		
		/// <summary>移動速度種別(Enum)</summary>
		public MoveSpeedType move_speed_enum
		{
			get
			{
				// Thresholds are checked from the fastest down and each comparison is strict; for
				// example move_speed 55 fails "55 < 55" and falls to NORMAL, while 55.5 gives
				// FAST.
				if( 75.0f < this.move_speed ){ return MoveSpeedType.VERY_FAST		; }	// 75より大きい
				if( 55.0f < this.move_speed ){ return MoveSpeedType.FAST			; }	// 55より大きく75以下
				if( 39.0f < this.move_speed ){ return MoveSpeedType.NORMAL			; }	// 39より大きく55以下
				if( 28.0f < this.move_speed ){ return MoveSpeedType.SLOW			; }	// 28より大きく39以下
				if( 0.0f  < this.move_speed ){ return MoveSpeedType.VERY_SLOW		; }	// 0より大きく28以下
				if( this.move_speed == 0.0f ){ return MoveSpeedType.NOT_MOVE		; }	// 0
				// Reached only for negative speeds or NaN, since every comparison above is false
				// for those values.
				return MoveSpeedType.NONE;
			}
		}
		
		/// <summary>移動速度種別(テキスト)</summary>
		public string move_speed_enum_string
		{
			get
			{
				string s;
				// NONE falls to the default branch and yields an empty string.
				switch( move_speed_enum )
				{
					case MoveSpeedType.VERY_FAST	: 	s = "超はやい"	;	break;
					case MoveSpeedType.FAST			: 	s = "はやい"	;	break;
					case MoveSpeedType.NORMAL		: 	s = "ふつう"	;	break;
					case MoveSpeedType.SLOW			: 	s = "おそい"	;	break;
					case MoveSpeedType.VERY_SLOW	: 	s = "超おそい"	;	break;
					case MoveSpeedType.NOT_MOVE		: 	s = "移動しない";	break;
					default							: 	s = string.Empty;	break;
				}

				return s;
			}
		}

		/// <summary>攻撃対象チーム(Enum)</summary>
		public AttackTargetTeam target_team_enum{
			get{ return (AttackTargetTeam)target_team; }
		}
		
		/// <summary>攻撃対象チーム(テキスト)</summary>
		public string target_team_string{
			get{
				// NONE and any unnamed value give an empty string.
				switch( target_team_enum )
				{
				case AttackTargetTeam.ENEMY:	return "敵";
				case AttackTargetTeam.FRIEND:	return "味方";
				default:						return string.Empty;
				}
			}
		}

		/// <summary>攻撃順序種別(Enum)</summary>
		public AttackOrderType attack_order_type_enum{
			get{ return (AttackOrderType)target_priority_type; }
		}

        /// <summary>攻撃種別(Enum)</summary>
        public AttackKind attack_type_enum{
			get{ return (AttackKind)this.attack_type; }
		}

		/// <summary>攻撃対象種別(Enum)</summary>
		public AttackTargetType attack_target_type_enum{
			get{ return (AttackTargetType)this.attack_target_type; }
		}
		
		/// <summary>攻撃対象種別(テキスト)</summary>
		public string attack_target_type_string{
			get{
				// NONE (-1) and any unnamed value give an empty string.
				switch( attack_target_type_enum )
				{
				case AttackTargetType.GROUND:			return "地上";
				case AttackTargetType.GROUND_SKY:		return "地上/空中";
				case AttackTargetType.GROUND_RIVER:		return "地上/水中";
				case AttackTargetType.GROUND_SKY_RIVER:	return "地上/空中/水中";
				default:								return string.Empty;
				}
			}
		}

		/// <summary>射出型ショットの射出方式</summary>
		public ShotMoveType shot_move_type_enum{
			get{ return (ShotMoveType)this.shot_move_type; }
		}
		
		/// <summary>攻撃対象数/攻撃対象パターン(テキスト)</summary>
		public string attack_target_num_string{
			get{
				// Only a target_pattern of exactly 1 counts as single; 0 and every other value
				// show as area.
				if( attack_target_count == 1 )	{ return "単体"; }
				else							{ return "範囲"; }
			}
		}

		/// <summary>指定されたIDに該当するアビリティを取得</summary>
		public UnitAbilityMasterData GetAbility( int id )
		{
			// Stays 0 when id is outside 1 to 8, so GetMaster is then asked for ability id 0.
			int abilityId = 0;

			// id is a 1-based slot number (1 to 8), not an ability id.
			switch( id )
			{
			case 1: abilityId = unit_ability_id1; break;
			case 2: abilityId = unit_ability_id2; break;
			case 3: abilityId = unit_ability_id3; break;
			case 4: abilityId = unit_ability_id4; break;
			case 5: abilityId = unit_ability_id5; break;
			case 6: abilityId = unit_ability_id6; break;
			case 7: abilityId = unit_ability_id7; break;
			case 8: abilityId = unit_ability_id8; break;
			}

			return UnitAbilityMasterData.GetMaster(abilityId);
		}

		/// <summary>単体用アビリティを取得</summary>
		public SingleAbilityMasterData GetSingleAbility(){
			// Only the first single-ability slot is looked up.
			return SingleAbilityMasterData.GetMaster(this.single_ability_id1);
		}

		/// <summary>指定された検索キーワードが一致するか</summary>
		/// <param name="searchObject">検索キーワード</param>
		/// <param name="obj">検索キーワード</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool success = false;

			// Single-value keys cast obj directly and throw InvalidCastException if it is not the
			// matching boxed type; the "_in" keys use "as" and return false on a null or mistyped
			// array. An unknown key returns false.
			switch (searchObject)
			{
				case "id":
					// obj must be a boxed int; UnitMasterList's id scans rely on this case.
					success = (((int)obj) == this.id) ? true : false;
					break;
				case "kind":
					eKind kind = (eKind)obj;
					return kind_enum == kind;
				case "kind_in":
					// Succeeds when the unit's kind equals any element; an empty array returns
					// false.
					eKind[] kindArray = obj as eKind[];
					if( kindArray == null ) return false;
					for( int i = 0; i < kindArray.Length; i++ )
					{
						if( kind_enum == kindArray[i] ) return true;
					}
					return false;
				case "attack_target":// 地上/空/川対象のみ
					AttackTargetType attackTarget = (AttackTargetType)obj;
					return attack_target_type_enum == attackTarget;
				case "attack_target_in":// 地上/空/川対象(複数要素)
					AttackTargetType[] array = obj as AttackTargetType[];
					if( array == null ) return false;
					for( int i = 0 ; i < array.Length ; i++ )
					{
						if( attack_target_type_enum == array[i] ) return true;
					}
					return false;
				case "move_zone":
					MoveZoneType move_zone = (MoveZoneType)obj;
					return action_type_enum == move_zone;
				case "move_zone_in":// 地上/空対象(複数要素)
					MoveZoneType[] zoneArray = obj as MoveZoneType[];
					if( zoneArray == null ) return false;
					for( int i = 0 ; i < zoneArray.Length ; i++ )
					{
						if( action_type_enum == zoneArray[i] ) return true;
					}
					return false;
				// Compares speed bands from move_speed_enum, not raw speeds, so 56 and 70 both
				// match FAST.
				case "move_speed":
					MoveSpeedType moveSpeed = (MoveSpeedType)obj;
					return move_speed_enum == moveSpeed;
				case "move_speed_in":// 移動速度(複数要素)
					MoveSpeedType[] speedArray = obj as MoveSpeedType[];
					if( speedArray == null ) return false;
					for( int i = 0 ; i < speedArray.Length ; i++ )
					{
						if( move_speed_enum == speedArray[i] ) return true;
					}
					return false;
			}
			return success;
		}

		/// <summary>特定の種類のアビリティ持ちか(複数指定)</summary>
		public bool HasAbilityCategory(UnitAbilityMasterData.AbilityCategory[] categoryList, int rarity)
		{
			// A null list counts as no match; any single category that matches is enough.
			if( categoryList == null ) return false;

			// 複数検索の時は、一つでも引っかかればOKとする
			for( int i = 0 ; i < categoryList.Length ; i++ )
			{
				if( HasAbilityCategory(categoryList[i], rarity) == true )	{ return true; }
			}

			// どの要素にも該当しなかった
			return false;
		}
		
		/// <summary>特定の種類のアビリティ持ちか</summary>
		public bool HasAbilityCategory( UnitAbilityMasterData.AbilityCategory category, int rarity )
		{
			// ALL matches every unit without looking at abilities.
			if( category == UnitAbilityMasterData.AbilityCategory.ALL ) { return true; }

			// NONE指定の場合はアビリティを持っていないかを判定する
			bool wantCategoryFlag = UnitAbilityMasterData.AbilityCategory.NONE == category ? false : true;
			
			// rarity only selects the id list; abilities whose master record cannot be found are
			// skipped by the loop.
			int[] array = GetActiveAbilityIdList(rarity);

			ServerDataPool serverDataPool = ServerDataPool.Instance;
			for( int i = 0, max = array.Length ; i < max; i++ )
			{
				// Looks each id up by its string form in the pooled ability list.
				UnitAbilityMasterData ability = serverDataPool.GetList(ServerDataPool.eDataType.UnitAbilityMasterData).Search(array[i].ToString()) as UnitAbilityMasterData;
				if( ability == null ) continue;// マスタデータが存在しないケース

				bool isSameCategory = category == ability.ability_category_enum;
				// When searching for a real category, this returns true on the first matching
				// ability; when searching for NONE, it returns false on the first ability whose
				// category is anything other than NONE.
				if( isSameCategory == wantCategoryFlag ){ return isSameCategory; }
			}
			// Reached when no ability decided: false for a real category, true for NONE, which
			// includes a unit with no abilities or with only missing masters.
			return !wantCategoryFlag;
		}

		/// <summary>最大レベルを取得する</summary>
		/// <returns>最大レベル</returns>
		public int GetMaxLevel()
		{
			// Returns the constant 25 for every unit, whatever its fields hold.
			return 25;
		}

		/// <summary>指定IDのマスタデータを取得</summary>
		/// <param name="primaryKey">ユニットID</param>
		/// <returns>マスタデータ</returns>
		public static UnitMasterData GetMaster(int primaryKey)
		{
			UnitMasterData master = null;
			// Assumes the pool holds a UnitMasterList for this type; otherwise the "as" cast gives
			// null and the Search call below throws.
			UnitMasterList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitMasterData) as UnitMasterList;

			master = list.Search(primaryKey.ToString()) as UnitMasterData;

			// An unknown id gives a new default-valued record rather than null, so callers need no
			// null check; its fields are zero, false or null.
			if (master == null)
			{// データが存在しない場合初期化しときます
				return new UnitMasterData();
			}

			return master;
		}

		// レアリティ毎のレベルオフセットを取得
		public static int GetLevelOffset(CardMasterData.eRarity rarity)
		{
			// Offsets rise by 10 per rarity step, from NORMAL 0 up to ULTIMATERARE 40; any other
			// value also gives 0.
			switch (rarity)
			{
				case CardMasterData.eRarity.NORMAL:		return 0;
				case CardMasterData.eRarity.UNCOMMON:	return 10;
				case CardMasterData.eRarity.RARE:		return 20;
				case CardMasterData.eRarity.SUPERRARE:	return 30;
				case CardMasterData.eRarity.ULTIMATERARE:return 40;

				default:
					return 0;
			}
		}

		/// <summary>ステータスの算出</summary>
		/// <param name="base_value">基礎値</param>
		/// <param name="max_value">最大値</param>
		/// <param name="now_level">今のレベル</param>
		/// <param name="max_level">最大レベル</param>
		private int CalcStatus(int base_value, int max_value, int now_level, int max_level)
		{
			// Guards the division below: a max_level of 1 would make (max - 1) zero, so the base
			// value is returned unchanged.
			if( max_level <= 1 ) { return base_value; }

			FFloat64 min = new FFloat64(max_value - base_value);
			FFloat64 now = new FFloat64(now_level);
			FFloat64 max = new FFloat64(max_level);
			// Linear position from level 1 (rate 0) to max_level (rate 1); for example base 100,
			// max 200, level 13 of 25 gives rate 12/24 = 0.5 and a result of 150.
			FFloat64 rate = (now - 1) / (max - 1);

			return (base_value + (min * rate)).IntValue;
		}

		/// <summary>ステータスの算出</summary>
		/// <param name="base_value">基礎値</param>
		/// <param name="max_value">最大値</param>
		/// <param name="now_level">今のレベル</param>
		/// <param name="max_level">最大レベル</param>
		private FFloat32 CalcStatus(FFloat32 base_value, FFloat32 max_value, int now_level, int max_level)
		{
			// Same zero-division guard as the int version.
			if( max_level <= 1 ) { return base_value; }

			FFloat32 min = max_value - base_value;
			// For example base 1500, max 3000, level 25 of 25 gives rate 1 and returns 3000.
			FFloat32 rate = new FFloat32(now_level - 1) / new FFloat32(max_level - 1);

			return base_value + (min * rate);
		}

		/// <summary>
		/// Compounds the base by LEVEL_UP_STATUS_RATE once per level above 1; for example base 100
		/// at level 3 is about 100 × 1.05 × 1.05 = 110.25, which Round turns into 110.
		/// </summary>
		private int CalcStatusRate(int base_value, int now_level)
		{
			FFloat32 val = new FFloat32(base_value);
			// When now_level is 1 or less, the loop does not run and the base value comes back
			// unchanged.
			for( int i = 0, ii = now_level - 1 ; i < ii ; ++i )
			{
				val *= LEVEL_UP_STATUS_RATE;
			}

			return val.Round();
		}

		private FFloat32 CalcStatusRate(FFloat32 base_value, int now_level)
		{
			FFloat32 val = new FFloat32(base_value);
			for( int i = 0, ii = now_level - 1 ; i < ii ; ++i )
			{
				val *= LEVEL_UP_STATUS_RATE;
			}

			return val;
		}


		/// <summary>指定レベルにおけるHP値を取得</summary>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおけるHP値</returns>
		public int GetHP(int nowLevel, int maxLevel)
		{
			// Compounded growth from base_hp only; for example base_hp 1000 at level 2 gives 1050.
			return CalcStatusRate(this.base_hp, nowLevel);
		}

		/// <summary>指定レベルにおけるバリア値を取得</summary>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおけるバリア値</returns>
		public int GetBarrierHP(int nowLevel, int maxLevel)
		{
			// Same compounding as GetHP, applied to base_barrier_hp.
			return CalcStatusRate(this.base_barrier_hp, nowLevel);
		}

		/// <summary>指定レベルにおける攻撃力を取得</summary>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおける攻撃力</returns>
		public int GetAttackPower(int nowLevel, int maxLevel)
		{
			// Same compounding, applied to attack_base.
			return CalcStatusRate(this.attack_base, nowLevel );
		}

		/// <summary>指定レベルにおける破壊力を取得</summary>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおける破壊力</returns>
		public int GetDestrutivePower(int nowLevel, int maxLevel)
		{
			// Same compounding, applied to destructive_base.
			return CalcStatusRate(this.destructive_base, nowLevel );
		}


		/// <summary>指定レベルにおける効果時間を取得</summary>
		/// <param name="effectTimeBase">効果時間レベル1の基礎値</param>
		/// <param name="effectTimeMax">効果時間レベルMAXの上限値</param>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおける効果時間</returns>
		public float GetEffectTime(float effectTimeBase, float effectTimeMax, int nowLevel, int maxLevel)
		{
			// Interpolates between the base and max values, then divides by 1000; for example base
			// 1500, max 3000, level 13 of 25 gives 2250, and then 2.25.
			float result = (CalcStatus(new FFloat32(effectTimeBase), new FFloat32(effectTimeMax), nowLevel, maxLevel) / 1000 ).FloatValue;

			// 小数点以下２桁までにする
			result *= 100;
			// Scaling by 100, rounding and scaling back keeps two decimals, so 2.256 becomes 2.26.
			result = Mathf.Round(result) / 100;

			return result;
		}

		/// <summary>指定レベルにおけるアウトゲームで用いる効果量(1との差分の百分率)を取得</summary>
		/// <param name="effectValueBase">効果量レベル1の基礎値</param>
		/// <param name="effectValueMax">効果量レベルMAXの上限値</param>
		/// <param name="nowLevel">現在のレベル</param>
		/// <param name="maxLevel">MAXレベル</param>
		/// <returns>指定レベルにおける効果量</returns>
		public float GetOutGameEffectValue(float effectValueBase, float effectValueMax, int nowLevel, int maxLevel)
		{
			// 1との差分を使うので、「x0.5」の効果ならば' 0.5'を出すようにする
			float result = CalcStatus(new FFloat32(effectValueBase), new FFloat32(effectValueMax), nowLevel, maxLevel).FloatValue;
			// Taking the distance from 1 makes both a reduction and an increase show as a positive
			// amount; for example 0.65 and 1.35 both become 0.35.
			result = 1.0f - result;
			// Together with the next two scalings, 0.35 ends as 35.00; for example base 0.8, max
			// 0.5, level 13 of 25 interpolates to 0.65, which shows as 35.
			result = System.Math.Abs(result);

			// 百分率にする
			result *= 100;

			// 小数点以下２桁までにする
			result *= 100;
			// The value is multiplied by 10000 in total, then rounded, then divided by 100, giving
			// a percentage with two decimals.
			result = Mathf.Round(result) / 100;

			return result;
		}

		/// <summary>所持しているアビリティのIDリストを取得</summary>
		/// <returns>所持しているアビリティのIDリスト</returns>
		public int[] GetAbilityIdList()
		{
			// The list is built once per instance and cached, so later changes to the slot fields
			// are not reflected. The same array is handed to every caller, so writing into it
			// changes what later callers see.
			if( m_GetAbilityIdListCache == null )
			{
				List<int> result = new List<int>();

				// Slots are checked in order 1 to 8, so the result keeps slot order with the empty
				// (0) slots removed; for example slots (5, 0, 7, 0...) give [5, 7].
				if( this.unit_ability_id1 != 0 ) { result.Add(this.unit_ability_id1); }
				if( this.unit_ability_id2 != 0 ) { result.Add(this.unit_ability_id2); }
				if( this.unit_ability_id3 != 0 ) { result.Add(this.unit_ability_id3); }
				if( this.unit_ability_id4 != 0 ) { result.Add(this.unit_ability_id4); }
				if( this.unit_ability_id5 != 0 ) { result.Add(this.unit_ability_id5); }
				if( this.unit_ability_id6 != 0 ) { result.Add(this.unit_ability_id6); }
				if( this.unit_ability_id7 != 0 ) { result.Add(this.unit_ability_id7); }
				if( this.unit_ability_id8 != 0 ) { result.Add(this.unit_ability_id8); }

				m_GetAbilityIdListCache = result.ToArray();
			}
			return m_GetAbilityIdListCache;
		}
		
		/// <summary>指定レアリティにて発動しているアビリティで所持しているアビリティのIDリストを取得</summary>
		/// <param name="rarity">レアリティ</param>
		/// <returns>発動しているアビリティのIDリスト</returns>
		public int[] GetActiveAbilityIdList(int rarity)
		{
			// Builds a new array on each call from slots 1 to 8, with the same order and
			// zero-skipping as GetAbilityIdList.
			List<int> result = new List<int>();

			if( this.unit_ability_id1 != 0 ) { result.Add(this.unit_ability_id1); }
			if( this.unit_ability_id2 != 0 ) { result.Add(this.unit_ability_id2); }
			if( this.unit_ability_id3 != 0 ) { result.Add(this.unit_ability_id3); }
			if( this.unit_ability_id4 != 0 ) { result.Add(this.unit_ability_id4); }
			if( this.unit_ability_id5 != 0 ) { result.Add(this.unit_ability_id5); }
			if( this.unit_ability_id6 != 0 ) { result.Add(this.unit_ability_id6); }
			if( this.unit_ability_id7 != 0 ) { result.Add(this.unit_ability_id7); }
			if( this.unit_ability_id8 != 0 ) { result.Add(this.unit_ability_id8); }

			return result.ToArray();
		}

		/// <summary>表示対象アビリティで所持しているアビリティのIDリストを取得</summary>
		/// <returns>所持しているアビリティのIDリスト</returns>
		public int[] GetDisplayAbilityIdList()
		{
			// Cached separately from the full list and covers only slots 1 to 3, so it has at most
			// three ids.
			if( m_GeDisplaytAbilityIdListCache == null )
			{
				List<int> result = new List<int>();

				if( this.unit_ability_id1 != 0 ) { result.Add(this.unit_ability_id1); }
				if( this.unit_ability_id2 != 0 ) { result.Add(this.unit_ability_id2); }
				if( this.unit_ability_id3 != 0 ) { result.Add(this.unit_ability_id3); }

				m_GeDisplaytAbilityIdListCache = result.ToArray();
			}
			return m_GeDisplaytAbilityIdListCache;
		}

		/// <summary>レアリティ/表示対象アビリティで所持しているアビリティのIDリストを取得</summary>
		/// <returns>所持しているアビリティのIDリスト</returns>
		public int[] GetActiveDisplayAbilityIdList(int rarity)
		{
			// Like GetDisplayAbilityIdList but uncached, returning a new array on every call.
			List<int> result = new List<int>();

			if( this.unit_ability_id1 != 0 ) { result.Add(this.unit_ability_id1); }
			if( this.unit_ability_id2 != 0 ) { result.Add(this.unit_ability_id2); }
			if( this.unit_ability_id3 != 0 ) { result.Add(this.unit_ability_id3); }

			return result.ToArray();
		}
		
		/// <summary>レアリティ/表示対象アビリティのIDリストを取得(未所持枠は-1)</summary>
		/// <returns>アビリティのIDリスト</returns>
		public int[] GetActiveDisplayAbilityAllIdList(int rarity)
		{
			List<int> result = new List<int>();

			// Always gives exactly three entries, one per slot, with -1 for an empty slot; for
			// example slots (5, 0, 7) give [5, -1, 7], so positions stay aligned with the slots.
			if( this.unit_ability_id1 != 0 ) { result.Add(this.unit_ability_id1); }	else { result.Add(-1); }
			if( this.unit_ability_id2 != 0 ) { result.Add(this.unit_ability_id2); }	else { result.Add(-1); }
			if( this.unit_ability_id3 != 0 ) { result.Add(this.unit_ability_id3); }	else { result.Add(-1); }

			return result.ToArray();
		}

	}
}
