/*
 * Holds one pending damage entry: its amount, the board time when it becomes due, the buff that
 * caused it, the time it was registered and the unit that deals it. The constructor fixes the
 * times, buff and owner for the entry's lifetime. The amount and the forcedDead,
 * enableHealBarrierHp and isCancel flags stay writable, and the three flags start false.
 * IsApplyTime lets a caller check whether the entry is due at a given board time.
 */
using UnityEngine;
using Scramble.InGame.Model;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ダメージ貯蔵テーブルに保存するダメージデータ
	/// </summary>
	[Il2CppSetOption(Option.NullChecks, false)]
	public class DamageData
	{
		public DamageData(int damage, int applyTime, UnitBuff.BuffData buff, int registTime, 
					      Unit owner)
		{
			m_damage = damage;
			m_applyTime = applyTime;
			m_buffData = buff;
			m_registTime = registTime;
			m_owner = owner;
		}
		
		// members
		int m_damage;
		bool m_forcedDead;			// スキルで強制的にダメージを与えたかどうか
		bool m_enableHealBarrierHp; // 回復、バリアHPの対象となるかどうか
		int m_applyTime;
		int m_registTime;
		UnitBuff.BuffData m_buffData;
		Unit m_owner;
		bool m_isCancel;
	
		#region プロパティ
		/// <summary>
		/// ダメージ数値
		/// </summary>
		public int damage
		{
			get{return m_damage;}
			set{m_damage = value;}
		}
		/// <summary>
		/// 即死扱いの場合はtrueとする
		/// </summary>
		public bool forcedDead
		{
			get{return m_forcedDead;}
			set{m_forcedDead = value;}
		}
		/// <summary>
		/// 回復、バリアHPの対象となるかどうか
		/// </summary>
		public bool enableHealBarrierHp
		{
			get{return m_enableHealBarrierHp;}
			set{m_enableHealBarrierHp = value;}
		}
	
		/// <summary>
		/// 適用時刻
		/// </summary>
		public int applyTime
		{
			get{return m_applyTime;}
		}
		/// <summary>
		/// 登録時刻(デバッグ用に使う)
		/// </summary>
		public int registTime
		{
			get{return m_registTime;}
		}
	
		/// <summary>
		/// バフ情報
		/// </summary>
		public UnitBuff.BuffData buffData
		{
			get{return m_buffData;}
		}
	
		/// <summary>
		/// ダメージを与えるユニット
		/// </summary>
		public Unit owner
		{
			get{return m_owner;}
		}
	
		/// <summary>
		/// キャンセル(死亡した場合、ダメージ処理キャンセルを行う)
		/// </summary>
		public bool isCancel
		{
			get{return m_isCancel;}
			set{m_isCancel = value;}
		}
		#endregion
	
		#region メソッド
		/// <summary>
		/// 指定時刻がダメージの適用時刻に達しているかどうか
		/// </summary>
		public bool IsApplyTime(int time)
		{
			// Inclusive check: an entry with applyTime 100 is already due at time 100.
			return m_applyTime <= time;
		}
		#endregion
	}
}
