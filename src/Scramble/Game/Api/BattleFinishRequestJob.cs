/*
 * Builds the battle-finish request. Achievement gathers the battle's outcome statistics into
 * serializable fields and flattens nested dictionaries into arrays, since Unity's JsonUtility
 * cannot serialize dictionaries. ReqParam wraps the history id, result code, elapsed time, random
 * seed and that Achievement. BattleFinishRequestJob POSTs it as JSON and parses the reply as
 * BattleFinishResponse.
 */
using Norberex.BaseSystem.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class Achievement
	{
		[Serializable]
		public struct CrushUnitInfo
		{
			[SerializeField]public int id;						// 倒したユニットID
			[SerializeField]public int num;						// 倒したユニット撃破数
		}

		[Serializable]
		public struct CrushedUnitInfo
		{
			[SerializeField]public int id;						// 撃破されたユニットID
			[SerializeField]public CrushUnitInfo[] units;		// 撃破したユニットリスト
		}

		[SerializeField] private int remaining_time;			// 残り時間(秒)
		[SerializeField] private int use_lord_spell_count;	    // ロードスペルを使った回数
		[SerializeField] private int finisher_unit_id;			// トドメを刺したユニットKind
		[SerializeField] private int fallen_fort_count;		    // 攻め落としたトーテムの数
		[SerializeField] private int fallen_camp_count;		    // 攻め落としたキャンプの数
		[SerializeField] private int crush_fort_count;			// 攻め落としたトーテムの数(Bランク、降伏を除く)
		[SerializeField] private int crush_camp_count;		    // 攻め落としたキャンプの数(Bランク、降伏を除く)
		[SerializeField] private int[] fort_hp_list;			// トーテムの残りHPリスト
		[SerializeField] private int camp_hp;					// ベースキャンプの残りHP
		[SerializeField] private int enemy_crush_count_by_magic; // 違うドロップから魔法で倒された数(ドロップ2からさらに魔法で倒された数)
		[SerializeField] private int[] summon_counts;		    // クラス別の召還数リスト
		/// <summary>
		/// Filled only by the constructor from a nested dictionary; see the conversion below.
		/// </summary>
		[SerializeField] private CrushedUnitInfo[] enemy_crush_units;	// ユニット撃破情報(例. ズーズー、デュークをユニット１匹で破壊した時の情報)

		/// <summary>
		/// The parameter order differs from the field order, and _use_ultimate_spell_count is
		/// stored as use_lord_spell_count. Callers must follow this signature, not the JSON field
		/// names.
		/// </summary>
		public Achievement(int _remaining_time, int _use_ultimate_spell_count, int _finisher_unit_id, int _fallen_fort_count, int _fallen_camp_count,
			int _crush_fort_count, int _crush_camp_count, int[] _fort_hp_list, int _camp_hp,
			int _enemy_crush_count_by_magic, int[] _summon_counts, Dictionary<int, Dictionary<int, int>> _enemy_crush_units)
		{
			finisher_unit_id = _finisher_unit_id;
			remaining_time = _remaining_time;
			fallen_fort_count = _fallen_fort_count;
			fallen_camp_count = _fallen_camp_count;
			use_lord_spell_count = _use_ultimate_spell_count;
			crush_fort_count = _crush_fort_count;
			crush_camp_count = _crush_camp_count;
			fort_hp_list = _fort_hp_list;
			camp_hp = _camp_hp;
			summon_counts = _summon_counts;
			enemy_crush_count_by_magic = _enemy_crush_count_by_magic;
			// Outer keys become CrushedUnitInfo.id and inner pairs become CrushUnitInfo entries.
			// For example, {5: {12: 3, 14: 1}} becomes [{id=5,
			// units=[{id=12,num=3},{id=14,num=1}]}]. Order follows dictionary enumeration, and a
			// null dictionary makes Select throw ArgumentNullException.
			enemy_crush_units = _enemy_crush_units.Select(p => new CrushedUnitInfo(){
				id = p.Key, units = p.Value.Select(s => new CrushUnitInfo() {
					id = s.Key,
					num = s.Value,
				}).ToArray()}).ToArray();
		}



	}

	public class BattleFinishRequestJob : AbstractApiRequestJob<BattleFinishResponse>
	{
		public BattleFinishRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{	
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/finish");}
		}
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]private int user_battle_history_id;				// バトル履歴ID
			[SerializeField]private int result; 							// 結果（Win: 1、Lose: 2、GiveUp:3）
			[SerializeField]private int elapsed_time;						// 経過時間(s)
			[SerializeField]private int rand_seed;							// ランダムシード
			[SerializeField]private Achievement achievement;				// 撃破情報

			/// <summary>
			/// The stored values are sent as they are, with no range checks; result is expected to
			/// be one of the codes listed on its field.
			/// </summary>
			public ReqParam(int _user_battle_history_id, int _result, int _elapsed_time, int _rand_seed, Achievement _achievement)
			{
				user_battle_history_id = _user_battle_history_id;
				result = _result;
				elapsed_time = _elapsed_time;
				rand_seed = _rand_seed;
				achievement = _achievement;
			}
		}

	}
}
