/*
 * Holds how many of one skill chip the user owns, where single_ability_material_id doubles as the
 * chip's rarity value. The static lookups read the whole pooled list from ServerDataPool on every
 * call. Each then picks the first record matching a rarity, compared either as a
 * CardMasterData.eRarity value or as the raw int.
 */
using System;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	/// <summary>
	/// スキルチップのデータ
	/// </summary>
	[Serializable]
	public class UserSingleAbilityMaterials : AbstractData
	{
		/// <summary>
		/// スキルチップID レアリティ
		/// </summary>
		[SerializeField]
		public int single_ability_material_id;
		
		/// <summary>
		/// 所持数
		/// </summary>
		[SerializeField]
		public int quantity;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserSingleAbilityMaterials() : base()
		{
		}
		
		/// <summary>
		/// データ配列取得
		/// </summary>
		/// <returns></returns>
		public static UserSingleAbilityMaterials[] GetDataAll()
		{
			ServerDataPool serverDataPool = ServerDataPool.Instance;
			UserSingleAbilityMaterials[] userSingleAbilityMaterials = serverDataPool.GetList(ServerDataPool.eDataType.UserSingleAbilityMaterialData).GetDataAll< UserSingleAbilityMaterials>(); ;
			
            return userSingleAbilityMaterials;
		}
		
		/// <summary>
		/// 指定したレアリティのデータを取得します。
		/// </summary>
		/// <returns></returns>
		public static UserSingleAbilityMaterials GetDataWithRarity(CardMasterData.eRarity rarity)
		{
			UserSingleAbilityMaterials[] datas = GetDataAll();
			
			// Matches through enumRarity, which casts the id to the enum, so this overload agrees
			// with the int one when the enum value equals the id. No match yields null from
			// FirstOrDefault.
			UserSingleAbilityMaterials data = datas.FirstOrDefault(item => item.enumRarity == rarity);
			
			if (data == null)
			{
				return null;
			}
			
			return data;
		}
		
		/// <summary>
		/// 指定したレアリティのデータを取得します。
		/// </summary>
		/// <returns></returns>
		public static UserSingleAbilityMaterials GetDataWithRarity(int rarity)
		{
			UserSingleAbilityMaterials[] datas = GetDataAll();
			
			UserSingleAbilityMaterials data = datas.FirstOrDefault(item => item.single_ability_material_id == rarity);
			
			if (data == null)
			{
				return null;
			}
			
			return data;
		}
		
		public CardMasterData.eRarity enumRarity
		{
			get 
			{ 
				return (CardMasterData.eRarity) this.single_ability_material_id;
			}
		}
		
		public override string PrimaryKey
		{
			get { return (this.single_ability_material_id).ToString(); }
		}
		
		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject) {
			case "single_ability_material_id":
				// The unboxing cast needs a boxed int; passing any other type, even a long, throws
				// InvalidCastException.
				return ((int)obj == this.single_ability_material_id);
			default:
				return false;
			}
		}
	}
}
