/*
 * Describes one reward record from the server data pool and turns it into display text. The type
 * field is read as eRewardType. Name first fetches the ItemSummariesMasterData record for that
 * type. Then, per type, it returns that record's name as is, fills it with a name looked up in
 * another master, or returns a fixed or empty string. The name, NameAndQuantity and typeName
 * properties call these static helpers on every read, so each read repeats the lookups.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class RewardMasterData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public int type;
		[SerializeField] public int master_id;
		[SerializeField] public int quantity;
		[SerializeField] public int parameter1;
		[SerializeField] public int parameter2;
		[SerializeField] public int parameter3;

		/// <summary>
		/// Members without a value count on from the previous one: Gold is 2, EXP is 5 and Material
		/// is 11. BuyGold restarts at 14, so RandomSoul is 15, TreasureBox is 16 and
		/// AbilityPowerUpMaterial is 17.
		/// </summary>
		public enum eRewardType
		{
			RedStone = 1,
			Gold,
			ETHER,
			EP,
			EXP,
			Card,
			Equip,
			Item,
			Title,
			Icon,
			Material,
			BuyGold = 14,
			RandomSoul,
			TreasureBox,
			AbilityPowerUpMaterial,
			LordPowerUpMaterial = 19,
			BuyStone = 20,
			SoulRefresh = 21,
			CurrencyItem = 22,
			Skin = 23,
			Product_Ether = 27
		};

		public RewardMasterData() {}

		// プロパティ.
		public RewardMasterData.eRewardType type_enum
		{
			// This is a plain cast: a stored type with no member, such as 12, becomes an unnamed
			// value, and Name answers it with an empty string.
			get{ return (RewardMasterData.eRewardType)this.type; }
		}

		public string name
		{
			get{ return Name(this.type_enum, this.master_id, this.parameter1); }
		}

		public string NameAndQuantity
		{
			// Quantity 3 appends "×3" to the name; an empty name leaves just "×3".
			get{ return Name(this.type_enum, this.master_id, this.parameter1) + "×" + this.quantity; }
		}

		public string typeName
		{
			get{ return TypeName(this.type_enum); }
		}

		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}
		public override bool IsMatch( string searchObject, object obj )
		{
			switch( searchObject )
			{
			case "id":
				// obj must be a string, which is compared with id.ToString(): "7" matches id 7,
				// and a boxed int throws InvalidCastException.
				return (string)obj == this.PrimaryKey;
			}
			return false;
		}

		// メソッド.
		public static RewardMasterData GetMaster(int primaryKey)
		{
			RewardMasterData rewardMasterData = null;

			AbstractList masterData = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.RewardMasterData );
			// Goes through the pool's single-argument Search with the id as a string. The as cast
			// yields null when nothing, or another type, comes back.
			rewardMasterData = masterData.Search(primaryKey.ToString()) as RewardMasterData;

			return rewardMasterData;
		}

		public static string TypeName(RewardMasterData.eRewardType typeEnum)
		{
			string result = ItemSummariesMasterData.GetMaster((int)typeEnum).item_type_name;
			return result;
		}

		public static string Name(RewardMasterData.eRewardType typeEnum, int masterId, int materialParameter)
		{
			// The summary record is fetched for every type, including the types that then return a
			// fixed or empty string.
			string name = ItemSummariesMasterData.GetMaster((int)typeEnum).name;
			switch (typeEnum)
			{
			case RewardMasterData.eRewardType.RedStone:
			case RewardMasterData.eRewardType.Gold:
			case RewardMasterData.eRewardType.ETHER:
			case RewardMasterData.eRewardType.EP:
			case RewardMasterData.eRewardType.EXP:
				return name;

			case RewardMasterData.eRewardType.Card:
				// The summary name serves as the format string, and the card name fills its first
				// placeholder; a missing card leaves an empty string there.
				return string.Format(name, CardName(masterId));

			case RewardMasterData.eRewardType.Equip:
				return "装備";  // 当てはまるデータ無し

			case RewardMasterData.eRewardType.Item:
				return string.Format(name, ItemName(masterId));

			case RewardMasterData.eRewardType.Title:
				return string.Format(name, TitleName(masterId));

			case RewardMasterData.eRewardType.Icon:
				return string.Format(name, IconName(masterId));

			case RewardMasterData.eRewardType.Material:
				// Material rewards also take their name from the card master.
				return string.Format(name, CardName(masterId));

			case RewardMasterData.eRewardType.RandomSoul:
				return name; // 残念ながら専用マスターがない。

			case eRewardType.TreasureBox:
				return TreasureBoxName(masterId);

			case eRewardType.AbilityPowerUpMaterial:
				return string.Format(name, SingleAbilityMaterialName(masterId));

			case eRewardType.LordPowerUpMaterial:
				return string.Format(name, LordPowerUpName(masterId));

			case eRewardType.Skin:
				return string.Format(name, SkinName(masterId));
			}
			// Types with no case here, such as BuyGold, BuyStone, SoulRefresh, CurrencyItem and
			// Product_Ether, return an empty string.
			return string.Empty;
		}

		private static string CardName(int master_id)
		{
			CardMasterData cardMasterData = CardMasterData.GetMaster( master_id );
			if ( cardMasterData == null )
			{
				return string.Empty;
			}
			return cardMasterData.name;
		}

		private static string ItemName(int master_id)
		{
			ItemMasterData master = ItemMasterData.GetMaster(master_id);
			if (master == null)
			{
				return string.Empty;
			}
			return master.name;
		}

		private static string TitleName(int master_id)
		{
			TitleMasterData master = TitleMasterData.GetMaster(master_id);
			if (master == null)
			{
				return string.Empty;
			}
			return master.name;
		}

		private static string IconName(int master_id)
		{
			IconMasterData master = IconMasterData.GetMaster(master_id);
			if (master == null)
			{
				return string.Empty;
			}
			return master.name;
		}

		private static string TreasureBoxName(int master_id)
		{
			TreasureBoxMasterData master = TreasureBoxMasterData.GetWithId(master_id);
			if (master == null)
			{
				return string.Empty;
			}
			return master.name;
		}

		private static string SingleAbilityMaterialName(int master_id)
		{
			SingleAbilityMaterialsMasterData materialsMaster = SingleAbilityMaterialsMasterData.GetMaster(master_id);
			if (materialsMaster == null)
			{
				return string.Empty;
			}
			return materialsMaster.name;
		}

		private static string LordPowerUpName(int master_id)
		{
			LordPowerUpMaterialsMasterData powerUpMaterialsMaster = LordPowerUpMaterialsMasterData.GetMaster(master_id);
			if (powerUpMaterialsMaster == null)
			{
				return string.Empty;
			}
			return powerUpMaterialsMaster.name;
		}

		private static string SkinName(int master_id)
		{
			SkinMasterData skinMaster = SkinMasterData.GetMaster(master_id);
			if (skinMaster == null)
			{
				return string.Empty;
			}
			return skinMaster.name;
		}
	}

}
