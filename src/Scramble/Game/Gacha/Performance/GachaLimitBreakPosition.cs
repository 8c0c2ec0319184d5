/*
 * Holds the inspector-set layout tables for the sequence and maps each drawn entry to positions.
 * There are three parallel families of tables: card, NEW label and effect. Each family has a
 * starting table indexed by entry position, plus eight target tables, one for each count of
 * distinct cards from 1 to 8, indexed by the card's typeIndex. GetTypeCount picks the table,
 * GetTypeIndex picks the slot, and GetSameIndex gives how many slidePos steps a duplicate sits
 * away from its lead. GachaLimitBreakParts later uses slidePos to walk duplicates back onto the
 * lead.
 */
using UnityEngine;
using Scramble.Game.Master;
using System.Linq;
using System.Collections.Generic;

namespace Scramble.Game.Gacha.Performance
{
	public class GachaLimitBreakPosition : MonoBehaviour
	{
		#region 座標
		/// <summary>1番最初の座標</summary>
		[SerializeField, Header("1番最初の座標")]
		Vector3[] m_defaultSortPos = default;
		/// <summary>1枚のときの座標</summary>
		[SerializeField, Header("1枚のときの座標")]
		Vector3[] m_sortPos1 = default;
		/// <summary>2枚のときの座標</summary>
		[SerializeField, Header("2枚のときの座標")]
		Vector3[] m_sortPos2 = default;
		/// <summary>3枚のときの座標</summary>
		[SerializeField, Header("3枚のときの座標")]
		Vector3[] m_sortPos3 = default;
		/// <summary>4枚のときの座標</summary>
		[SerializeField, Header("4枚のときの座標")]
		Vector3[] m_sortPos4 = default;
		/// <summary>5枚のときの座標</summary>
		[SerializeField, Header("5枚のときの座標")]
		Vector3[] m_sortPos5 = default;
		/// <summary>6枚のときの座標</summary>
		[SerializeField, Header("6枚のときの座標")]
		Vector3[] m_sortPos6 = default;
		/// <summary>7枚のときの座標</summary>
		[SerializeField, Header("7枚のときの座標")]
		Vector3[] m_sortPos7 = default;
		/// <summary>8枚のときの座標</summary>
		[SerializeField, Header("8枚のときの座標")]
		Vector3[] m_sortPos8 = default;
		/// <summary>かぶった時にカードをずらす値</summary>
		[SerializeField, Header("重なったときにずれる座標")]
		Vector3 m_slidePos = default;
		/// <summary>かぶった時にカードをずらす値</summary>
		public Vector3 slidePos
		{
			get
			{
				return m_slidePos;
			}
		}
		#endregion

		#region NEW表示座標
		/// <summary>1番最初のNEWの座標</summary>
		[Space, SerializeField, Header("1番最初のNEWの座標")]
		Vector3[] m_defaultNewPos = default;
		/// <summary>1枚のときのNEWの座標</summary>
		[SerializeField, Header("1枚のときのNEWの座標")]
		Vector3[] m_newPos1 = default;
		/// <summary>2枚のときのNEWの座標</summary>
		[SerializeField, Header("2枚のときのNEWの座標")]
		Vector3[] m_newPos2 = default;
		/// <summary>3枚のときのNEWの座標</summary>
		[SerializeField, Header("3枚のときのNEWの座標")]
		Vector3[] m_newPos3 = default;
		/// <summary>4枚のときのNEWの座標</summary>
		[SerializeField, Header("4枚のときのNEWの座標")]
		Vector3[] m_newPos4 = default;
		/// <summary>5枚のときのNEWの座標</summary>
		[SerializeField, Header("5枚のときのNEWの座標")]
		Vector3[] m_newPos5 = default;
		/// <summary>6枚のときのNEWの座標</summary>
		[SerializeField, Header("6枚のときのNEWの座標")]
		Vector3[] m_newPos6 = default;
		/// <summary>7枚のときのNEWの座標</summary>
		[SerializeField, Header("7枚のときのNEWの座標")]
		Vector3[] m_newPos7 = default;
		/// <summary>8枚のときのNEWの座標</summary>
		[SerializeField, Header("8枚のときのNEWの座標")]
		Vector3[] m_newPos8 = default;
		#endregion

		#region エフェクト座標
		/// <summary>1番最初のエフェクトの座標</summary>
		[Space, SerializeField, Header("1番最初のエフェクトの座標")]
		Vector3[] m_defaultEffectPos = default;
		/// <summary>1枚のときのエフェクトの座標</summary>
		[SerializeField, Header("1枚のときのエフェクトの座標")]
		Vector3[] m_effectPos1 = default;
		/// <summary>2枚のときのエフェクトの座標</summary>
		[SerializeField, Header("2枚のときのエフェクトの座標")]
		Vector3[] m_effectPos2 = default;
		/// <summary>3枚のときのエフェクトの座標</summary>
		[SerializeField, Header("3枚のときのエフェクトの座標")]
		Vector3[] m_effectPos3 = default;
		/// <summary>4枚のときのエフェクトの座標</summary>
		[SerializeField, Header("4枚のときのエフェクトの座標")]
		Vector3[] m_effectPos4 = default;
		/// <summary>5枚のときのエフェクトの座標</summary>
		[SerializeField, Header("5枚のときのエフェクトの座標")]
		Vector3[] m_effectPos5 = default;
		/// <summary>6枚のときのエフェクトの座標</summary>
		[SerializeField, Header("6枚のときのエフェクトの座標")]
		Vector3[] m_effectPos6 = default;
		/// <summary>7枚のときのエフェクトの座標</summary>
		[SerializeField, Header("7枚のときのエフェクトの座標")]
		Vector3[] m_effectPos7 = default;
		/// <summary>8枚のときのエフェクトの座標</summary>
		[SerializeField, Header("8枚のときのエフェクトの座標")]
		Vector3[] m_effectPos8 = default;
		#endregion

		/// <summary>
		/// 最初の座標を返す
		/// </summary>
		public Vector3 GetCardFromPos(int index)
		{
			// Indexed by the entry's position in datas, so the starting table needs one element
			// per entry that can be drawn.
			return m_defaultSortPos[index];
		}

		/// <summary>
		/// 最初のカード数(複数同時引きの枚数)から座標を返す
		/// </summary>
		/// <param name="index">このカードのindex</param>
		/// <param name="typeCount">複数同時引きの枚数</param>
		/// <param name="datas">データ</param>
		public Vector3 GetCardToPos(int index, int typeCount, GachaCardData[] datas)
		{
			// typeIndexのほうは重複は含めない
			var typeIndex = GetTypeIndex(index, datas);
			// sameIndexは重複してます
			var sameIndex = GetSameIndex(index, datas);
			// typeCount picks the table and typeIndex the slot in it. A typeCount outside 1 to 8
			// leaves the slot at Vector3.zero. typeIndex is below the number of distinct master
			// ids, so the lookup stays in range when the count of entries not flagged is_same
			// equals that number.
			var toPos = Vector3.zero;
			switch (typeCount)
			{
				case 1:
					toPos = m_sortPos1[typeIndex];
					break;
				case 2:
					toPos = m_sortPos2[typeIndex];
					break;
				case 3:
					toPos = m_sortPos3[typeIndex];
					break;
				case 4:
					toPos = m_sortPos4[typeIndex];
					break;
				case 5:
					toPos = m_sortPos5[typeIndex];
					break;
				case 6:
					toPos = m_sortPos6[typeIndex];
					break;
				case 7:
					toPos = m_sortPos7[typeIndex];
					break;
				case 8:
					toPos = m_sortPos8[typeIndex];
					break;
			}
			// Duplicates are offset from their lead's slot by sameIndex slides. Example: ids [4,
			// 9, 4] with only the third flagged is_same give typeCount 2 and typeIndex 0, 1, 0.
			// The third entry has sameIndex 1 and lands at m_sortPos2[0] + m_slidePos.
			toPos += m_slidePos * sameIndex;
			return toPos;
		}

		/// <summary>
		/// NEWの最初の座標を返す
		/// </summary>
		public Vector3 GetNewFromPos(int index)
		{
			return m_defaultNewPos[index];
		}

		/// <summary>
		/// 最初のカード数(複数同時引きの枚数)からNEWの座標を返す
		/// </summary>
		/// <param name="index">このカードのindex</param>
		/// <param name="typeCount">複数同時引きの枚数</param>
		/// <param name="datas">データ</param>
		public Vector3 GetNewToPos(int index, int typeCount, GachaCardData[] datas)
		{
			// Unlike cards, NEW targets get no duplicate offset, so a duplicate shares its lead's
			// target. The same holds for effects below.
			var typeIndex = GetTypeIndex(index, datas);
			var toPos = Vector3.zero;
			switch (typeCount)
			{
				case 1:
					toPos = m_newPos1[typeIndex];
					break;
				case 2:
					toPos = m_newPos2[typeIndex];
					break;
				case 3:
					toPos = m_newPos3[typeIndex];
					break;
				case 4:
					toPos = m_newPos4[typeIndex];
					break;
				case 5:
					toPos = m_newPos5[typeIndex];
					break;
				case 6:
					toPos = m_newPos6[typeIndex];
					break;
				case 7:
					toPos = m_newPos7[typeIndex];
					break;
				case 8:
					toPos = m_newPos8[typeIndex];
					break;
			}
			return toPos;
		}

		/// <summary>
		/// エフェクトの最初の座標を返す
		/// </summary>
		public Vector3 GetEffectFromPos(int index)
		{
			return m_defaultEffectPos[index];
		}

		/// <summary>
		/// 最初のカード数(複数同時引きの枚数)からエフェクトの座標を返す
		/// </summary>
		/// <param name="index">このカードのindex</param>
		/// <param name="typeCount">複数同時引きの枚数</param>
		/// <param name="datas">データ</param>
		public Vector3 GetEffectToPos(int index, int typeCount, GachaCardData[] datas)
		{
			var typeIndex = GetTypeIndex(index, datas);
			var toPos = Vector3.zero;
			switch (typeCount)
			{
				case 1:
					toPos = m_effectPos1[typeIndex];
					break;
				case 2:
					toPos = m_effectPos2[typeIndex];
					break;
				case 3:
					toPos = m_effectPos3[typeIndex];
					break;
				case 4:
					toPos = m_effectPos4[typeIndex];
					break;
				case 5:
					toPos = m_effectPos5[typeIndex];
					break;
				case 6:
					toPos = m_effectPos6[typeIndex];
					break;
				case 7:
					toPos = m_effectPos7[typeIndex];
					break;
				case 8:
					toPos = m_effectPos8[typeIndex];
					break;
			}
			return toPos;
		}

		/// <summary>
		/// 複数同時引きの枚数を返す
		/// </summary>
		public int GetTypeCount(GachaCardData[] datas)
		{
			// Counts entries not flagged is_same. master_id is not consulted here.
			int count = 0;
			foreach (var item in datas)
			{
				if (item.is_same != true)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// 枚数を返す
		/// </summary>
		public int GetSameIndex(int index, GachaCardData[] datas)
		{
			var masterId = datas[index].master_id;
			int sameCount = 0;
			// Counts earlier entries with the same master_id, whatever their is_same flag, and
			// stops on reaching index. Example: ids [3, 8, 3, 3] give 0, 0, 1, 2.
			for(int i = 0; i < datas.Length; i++)
			{
				if(i == index)
				{
					break;
				}
				if(datas[i].master_id == masterId)
				{
					sameCount++;
				}
			}
			return sameCount;
		}

		/// <summary>
		/// 自分の種類のかぶらない時の番号
		/// 同じ種別だと被っていても番号は被らない
		/// 例 [[1],[2],[2]]とかだと [0, 1, 1]
		/// ※重複を含めない
		/// </summary>
		public int GetTypeIndex(int index, GachaCardData[] datas)
		{
			var typeIds = new List<int>();
			var masterId = datas[index].master_id;
			int typeIndex = 0;
			// typeIds gathers master ids in order of first appearance, and the result is this
			// entry's id position in that list. The entry's own id is always in datas, so it is
			// found during the scan. Example: ids [6, 6, 2, 9, 2] give 0, 0, 1, 2, 1.
			foreach (var item in datas)
			{
				if (typeIds.Contains(item.master_id))
				{
					continue;
				}
				typeIds.Add(item.master_id);
				if(masterId == item.master_id)
				{
					typeIndex = typeIds.IndexOf(masterId);
				}
			}
			return typeIndex;
		}
	}
}
