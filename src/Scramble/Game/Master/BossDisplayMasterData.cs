/*
 * Describes which boss is shown, by unit or by lord, keyed by id, with GetMaster reading it
 * through BossDisplayMasterList.
 */
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class BossDisplayMasterData : AbstractData 
	{
		public enum BossDisplayType{
			NONE,
			UNIT,
			LORD,
		}

		[SerializeField]
		public int id;

		[SerializeField]
		public int boss_type;

		[SerializeField]
		public int unit_id;

		[SerializeField]
		public int lord_id;

		public override string PrimaryKey
		{
			get { return this.id.ToString(); }
		}

		/// <summary>
		/// The raw int is cast without a check: 0 is NONE, 1 UNIT, 2 LORD, and any other number
		/// yields an unnamed enum value.
		/// </summary>
		public BossDisplayType bossType
		{
			get{
				return (BossDisplayType)this.boss_type;
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool ret = false;
			
			switch(searchObject) {
			case "id":
				// obj must be a boxed int; a string throws.
				ret = ((int)obj == this.id) ? true : false;
				break;
			default :
				break;
			}
			
			return ret;
		}

		public static BossDisplayMasterData GetMaster(int primaryKey)
		{
			BossDisplayMasterData ret = null;
			
			BossDisplayMasterList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BossDisplayMasterData) as BossDisplayMasterList;
			
			ret = list.Search(primaryKey.ToString()) as BossDisplayMasterData;
			
			return ret;
		}
	}
}
