/*
 * Groups an array of shop item records and an array of pass records into one record, whose IsMatch
 * accepts every search.
 */
using UnityEngine;
using System;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ShopPremiumData : AbstractData
	{
		/// <summary>
		/// 獲得ストーン販売アイテムデータ
		/// </summary>
		[SerializeField]
		public ShopItemData[] items;
		/// <summary>
		/// プレミア販売アイテムデータ
		/// </summary>
		[SerializeField]
		public ShopGachaPassportData[] passes;

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}

		public override string PrimaryKey
		{
			get { return string.Empty; }
		}
	}
}
