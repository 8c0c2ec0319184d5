/*
 * Holds one unit-ability master row and the enums used to read its integer codes. Category, type
 * and display flag are stored as plain ints and turned into enum values, labels and colors by the
 * properties here, and each of the nine parameter slots stores a min, a max and a calc-type code.
 * Rows are fetched by primary key through ServerDataPool, and IsMatch supports only an id test.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class UnitAbilityMasterData : AbstractData
    {
        /// <summary>
        /// 参照レベルモード
        /// </summary>
        public enum AbilityReferenceLevelMode
        {
			UNIT_LEVEL      = 0,
			ABILITY_LEVEL   = 1,
        }

        /// <summary>
        /// 能力分類
        /// </summary>
		public enum AbilityCategory {
			/// <summary>
			/// ALL has no case in the label or color switches, so it gets an empty label and white
			/// like any unlisted value.
			/// </summary>
			ALL		= -1,
			NONE	= 0,
			ATTACK	= 1,
			DEFENCE	= 2,
			SPECIAL	= 3,
			RECOVER	= 4,
			FACILITY= 5,
			BUFF	= 6
		};

        /// <summary>
        /// トリガータイミング
        /// </summary>
		public enum AbilityTimming
		{
			/// <summary>
			/// NONE is -1, so an unset trriger_timing of 0 reads as SPAWN, not NONE, when cast to
			/// this enum.
			/// </summary>
			NONE			= -1,
			SPAWN			= 0,
			ALWAYS			= 1,
			INTERVAL		= 2,
			STATE_CHANGE	= 3,
			ATTACK			= 4,
			ADD_DAMAGED		= 5,
			DIE				= 6,
			KILL			= 7,
            GET_DAMAGE      = 8,
            DAMAGE          = 9,
            SEARCH_TARGET   = 10,
        }

        /// <summary>
        /// 能力発生種別
        /// </summary>
        public enum AbilityType
        {
            /// <summary>
            /// ability_type is cast to these values numerically, so renumbering a member changes
            /// how existing rows are read.
            /// </summary>
            SPAWN_UNIT_ONCE			            = 0,    // スポーン召喚（単発）
            SPAWN_UNIT_INTERVAL			        = 1,    // スポーン召喚（間隔）

            COUNT_DOWN_ATTACK		            = 2,    // カウントダウン攻撃

            BUFF				                = 3,    // バフ

            SELF_DAMAGE				            = 4,    // セルフダメージ

            SUICIDE					            = 5,    // 自爆・自殺

            STATUS_UP_ADD			            = 6,    // ステータス加算
            STATUS_UP_MULTIPLE		            = 7,    // ステータス乗算

            KILL_UP					            = 8,    // 敵ユニット撃破ボーナス

            ASSAULT					            = 9,    // アサルト・目標指定

            EXTENSION				            = 10,   // 伸長

            TOWER_DEFENSE			            = 11,   // 要塞

            SUICIDE_ATTACK			            = 12,   // 特攻

            STAN					            = 13,   // スタン

            EXPANSION_ATTACK_RANGE	            = 14,   // 攻撃範囲拡大

            EXPANSION_DAMAGE_RANGE	            = 15,   // ダメージ範囲拡大

            MANA_REDUCTION			            = 16,   // マナ減少

            SPECIAL_ATTACK			            = 17,   // 特殊攻撃

            DAMAGE_CUT				            = 18,   // 被ダメージ軽減

            KNOCK_BACK				            = 19,   // ノックバック

            SEARCH_BUFF				            = 20,   // 索敵能力付与

            HEAL                                = 21,   // 回復

            BARRIER				                = 22,  // バリア

            MANA_GENERATION			            = 23,   // マナ生成

            EXPANSION_ATTACK_AND_DAMAGE_RANGE	= 24,	// 攻撃範囲とダメージ範囲の拡大

            TOWER_ACTIVATE			            = 25,   // 要塞の効果を発動

            JUMP_RIVER                          = 26,   // 川ブロック突破

            SWIM                                = 27,   // 泳ぐ

            FORCED_MOVEMENT                     = 28,   // 強制移動

            AROUND_BUFF                         = 29,   // 周囲にバフを掛ける

            CONTINUATION_DAMAGE_UP              = 30,   // 持続ダメージ増加

            WARP                                = 31,   // 戦場移動・

            INVINCIBLE_ATTACK                   = 32,   // 無敵つき攻撃・

            SPAWN_UNIT_RUSH                     = 33,   // 指定の味方をHPをMAXで登場させる。主に召喚系に適用かな。

            CHARGE_ATTACK                       = 34,   // 溜め攻撃

            DOUBLE_SUICIDE                      = 35,   // ダブル自爆

            AFFECT_RIVER_SPAWN                  = 36,   // 川の設置を行う

            SPAWN_ALTER_EGO                     = 37,   // 分身の召喚

            VANISH_ALTER_EGO                    = 38,   // 分身の消滅

            FROZEN_RIVER                        = 39,   // 川凍結

            HEAL_BARRIER                        = 40,   // 回復量分バリア付与

            RESURRECT_SERVANT                        = 41,   // 死んだ味方サーヴァント復活

            SPAWN_LEVLE_UP                          = 42,   // 召喚レベルアップ

            HEAL_UP                             = 43,   // 回復量アップ

            ASSAULT_ATTACK_UP                   = 44,   // アサルト時攻撃力アップ

            ASSAULT_SPEED_UP                    = 45,  // アサルト時移動速度アップ

            ADD_MY_BARRIER                      = 46,   // 自身にバリア付与

            BUFF_EXTENSION                      = 47,   // バフ延長

            RIZE_SPAWN                          = 48,   // 指定のLvの味方を召喚する

            SINGLE_ABILITY_SPAWN                = 49,   // 移動不可能な能力を持った味方を召喚する

            SLEEP                               = 50,   // 睡眠

            MELT_RIVER                          = 51,   // 川を溶かす

            RESURRECT_LAST_DEAD                 = 52,   // 最後に死んだのを復活させる

            CHANGE_RESURRECT_UNIT_ID            = 53,   // 復活ユニットのIDを変更する

            SET_BE_SEARCHED_COLLISION           = 54,   // 索敵適用範囲を変動させる

            AVOID_RIVER                         = 55,   // 河を迂回する

            /// <summary>
            /// Shares the value 0 with SPAWN_UNIT_ONCE, so both names compare equal and ToString on
            /// 0 may print either name; compare by value, not by name.
            /// </summary>
            SPAWN_UNIT_ONETIME                  = SPAWN_UNIT_ONCE,  // 旧名

        }

		/// <summary>
		/// パラメーターの計算方法
		/// </summary>
		public enum ParameterCalcType {
			/// <summary>
			/// Members take the implicit values 0 and 1.
			/// </summary>
			INTERPOLATION,
			GEOMETRIC
		};

		/// <summary>
		/// バフターゲット
		/// </summary>
        public enum StatusUpTarget
        {
            /// <summary>
            /// Implicit values run from 0 for MAX_HP to 7 for WAIT_TIME, in declaration order.
            /// </summary>
            MAX_HP,
            HP,
            ATTACK_POWER,
            BREAK_POWER,
            ATTACK_SPEED,
            MOVE_SPEED,
            DAMMY__01,
            WAIT_TIME
        }

        [SerializeField] public int id;
        [SerializeField] public string name;
        [SerializeField] public string description;
        [SerializeField] public int display;
        /// <summary>
        /// A raw AbilityCategory code, read through ability_category_enum and the label and color
        /// properties.
        /// </summary>
        [SerializeField] public int ability_category;
        [SerializeField] public int reference_type;
        [SerializeField] public int level_max;
        [SerializeField] public int trriger_timing;
        [SerializeField] public int ability_type;
        /// <summary>
        /// Each parameter slot stores a min and a max as doubles plus an int calc-type code; this
        /// class only holds them.
        /// </summary>
        [SerializeField] public double parameter1_min;
        [SerializeField] public double parameter1_max;
        [SerializeField] public int parameter1_calc_type;
        [SerializeField] public double parameter2_min;
        [SerializeField] public double parameter2_max;
        [SerializeField] public int parameter2_calc_type;
        [SerializeField] public double parameter3_min;
        [SerializeField] public double parameter3_max;
        [SerializeField] public int parameter3_calc_type;
        [SerializeField] public double parameter4_min;
        [SerializeField] public double parameter4_max;
        [SerializeField] public int parameter4_calc_type;
        [SerializeField] public double parameter5_min;
        [SerializeField] public double parameter5_max;
        [SerializeField] public int parameter5_calc_type;
        [SerializeField] public double parameter6_min;
        [SerializeField] public double parameter6_max;
        [SerializeField] public int parameter6_calc_type;
        [SerializeField] public double parameter7_min;
        [SerializeField] public double parameter7_max;
        [SerializeField] public int parameter7_calc_type;
        [SerializeField] public double parameter8_min;
        [SerializeField] public double parameter8_max;
        [SerializeField] public int parameter8_calc_type;
        [SerializeField] public double parameter9_min;
        [SerializeField] public double parameter9_max;
        [SerializeField] public int parameter9_calc_type;

        public string short_name
        {
            get
            {
                // The longer "アップW" must be tested first, since any name containing it also
                // contains "アップ": "攻撃アップW" gives "アップW", "攻撃アップ" gives "アップ", and a name with
                // neither is returned whole.
                if ( name.Contains("アップW") == true ) {
                    return "アップW";
                }
                if ( name.Contains("アップ") == true ) {
                    return "アップ";
                }
                return name;
            }
        }

        public bool isDisplay
        {
            // Any nonzero display value, including a negative one, counts as shown.
            get { return !(0 == display); }
        }

        public AbilityCategory ability_category_enum
        {
            // A plain cast, so an out-of-range int yields an unnamed enum value rather than an
            // error.
            get { return (AbilityCategory)ability_category; }
        }

        public string ability_category_string
        {
            get
            {
        		// NONE, ALL and any unlisted value all map to an empty label.
        		switch( (AbilityCategory)this.ability_category )
                {
                    case AbilityCategory.NONE:
				        return string.Empty;
			        case AbilityCategory.ATTACK:
				        return "攻撃";
			        case AbilityCategory.DEFENCE:
				        return "防御";
			        case AbilityCategory.SPECIAL:
				        return "特殊";
			        case AbilityCategory.RECOVER:
				        return "回復";
			        case AbilityCategory.FACILITY:
				        return "施設";
			        case AbilityCategory.BUFF:
				        return "強化";

                    default:
				        return string.Empty;
		        }
            }
        }
        
		public Color32 ability_category_color
        {
            get
            {
	            // NONE, DEFENCE and the default case share opaque white; every color here has
	            // alpha 255.
	            switch( this.ability_category_enum )
                {
                        case AbilityCategory.NONE:		return new UnityEngine.Color32(255, 255,   255,     255);
                        case AbilityCategory.ATTACK:	return new UnityEngine.Color32(215, 0,    0,        255);
                        case AbilityCategory.DEFENCE:	return new UnityEngine.Color32(255, 255,  255,      255);
                        case AbilityCategory.SPECIAL:	return new UnityEngine.Color32(250, 125,  255,      255);
                        case AbilityCategory.RECOVER:	return new UnityEngine.Color32(0,   205,  140,      255);
                        case AbilityCategory.FACILITY:	return new UnityEngine.Color32(10,  126,  195,      255);
                        case AbilityCategory.BUFF:		return new UnityEngine.Color32(34,  173,  255,      255);

                        default:						return new UnityEngine.Color32(    255, 255, 255,  255);

                }
            }
        }

        public AbilityType ability_type_enum
        {
            // An unchecked cast, the same as ability_category_enum.
            get { return (AbilityType)ability_type; }
        }

        /// <summary>
        /// 各テーブルの主キー取得
        /// </summary>
        /// <returns></returns>
        public override string PrimaryKey
        {
            // Keys the row by id as a decimal string, so id 105 gives "105".
            get { return id.ToString(); }
        }

        /// <summary>
        /// 条件一致判定
        /// </summary>
        /// <param name="searchObject"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            bool isMatch = false;
            switch (searchObject)
            {
                case "id":
                    // obj is unboxed directly, so it must be a boxed int; a long or a string
                    // throws InvalidCastException. Other search keys never match.
                    isMatch = ((int)obj == id) ? true : false;
                    break;

                default:
                    break;
            }
            return isMatch;
        }

        /// <summary>
        /// 主キーでマスターデータ取得
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public static UnitAbilityMasterData GetMaster(int primaryKey)
        {
            // Unlike UltimateSpellMasterData.GetMaster, a missing row returns null here, so
            // callers must check the result.
            UnitAbilityMasterData data = null;

            // サーバーデータ取得
            data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitAbilityMasterData).Search(primaryKey.ToString()) as UnitAbilityMasterData;

            return data;
        }

    }
}
