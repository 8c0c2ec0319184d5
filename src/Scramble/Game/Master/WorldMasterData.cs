/*
 * Defines the world master record, which is keyed and matched by its id as a decimal string, and a
 * helper that searches the pooled WorldMasterData list by id.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class WorldMasterData : AbstractData
	{
		[SerializeField] public int id;
		[SerializeField] public string name;
		[SerializeField] public string description;
		[SerializeField] public string image_url;

		public WorldMasterData ()
		{
		}

		public static WorldMasterData GetWithId (int id)
		{
			ServerDataPool pool = ServerDataPool.Instance;
			// The as cast yields null if Search returns anything other than a WorldMasterData.
			WorldMasterData result = pool.GetList (ServerDataPool.eDataType.WorldMasterData).Search (id.ToString ()) as WorldMasterData;
			return result;
		}

		public override string PrimaryKey {
			get { return id.ToString (); }
		}

		public override bool IsMatch (string searchObject, object obj)
		{
			switch (searchObject) {
			case "id":
				return ((string)obj == this.PrimaryKey);
			}
			return false;
		}
	}
}
