using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scramble.InGame.Model;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ダメージ貯蔵テーブル
	/// ダメージを順序通りにしたものを返す
	/// </summary>
	[Il2CppSetOption(Option.NullChecks, false)]
	public class DamagePool
	{
		/// <summary>
		/// 累積しているダメージのリスト
		/// </summary>
		LinkedList<DamageData> m_damageList = new LinkedList<DamageData>();
		
		/// <summary>
		/// 累積したダメージを適用時刻の昇順で返す
		/// </summary>
		public IEnumerable<DamageData> damageSortedList
		{
			// This is a live view of the list. Adding or removing entries while enumerating it
			// throws.
			get{return m_damageList;}
		}
		
		/// <summary>
		/// リストに追加
		/// </summary>
		public void AddDamage(DamageData damage)
		{
			for(var it = m_damageList.First; it != null; it = it.Next){
				if(damage.applyTime < it.Value.applyTime){
					m_damageList.AddBefore(it, damage);
					return;
				}
			}
			
			m_damageList.AddLast(damage);
		}
		
		/// <summary>
		/// 累積しているダメージをクリアする
		/// </summary>
		public void Clear()
		{
			m_damageList.Clear();
		}
		
		/// <summary>
		/// 指定されたボードの時刻でダメージが適応できるかどうかを調べる
		/// 適応時間だった場合、リストの中から削除してダメージを返す
		/// 範囲外だった場合はnullを返す
		/// </summary>
		/// <returns>
		/// The damage to be applied time.
		/// </returns>
		public DamageData GetApplyDamage(int boardTime)
		{
			DamageData ret = null;
			for(var it = m_damageList.First; it != null; it = it.Next) {
				if(it.Value.IsApplyTime(boardTime)) {
					ret = it.Value;
					m_damageList.Remove(it);
					return ret;
				}
				// Only the head entry is examined. Because the list is sorted, a head that is not
				// yet due means nothing after it is due either.
				break;
			}
			return ret;
		}
		
	}
}
