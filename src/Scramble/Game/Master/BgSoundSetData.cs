/*
 * Describes one background and sound set for a stage, keyed by id and grouped by set_id, and looks
 * records up through the BgSoundSetList held in ServerDataPool. GetMasterFromSetID uses InGameRand
 * to pick one record of a set at random.
 */
using Scramble.Lib.Api;
using UnityEngine;
using Scramble.InGame.Util;

namespace Scramble.Game.Master
{
[System.Serializable]
public class BgSoundSetData : AbstractData
{
	public enum StageType
	{
		NORMAL,
		FROZEN,
		VOLCANO,

		NONE = NORMAL,	// 旧名: 凍結も火山もないステージ
	}

	[SerializeField]
	public int id;

	[SerializeField]
	public int set_id;

	[SerializeField]
	public string bg_file_path;

	[SerializeField]
	public string sound_file_path;

	[SerializeField]
	public string mana_sound_file_path;

	[SerializeField]
	public string boss_sound_file_path;

	[SerializeField]
	public string win_sound_file_path;

	[SerializeField]
	public int start_lord_voice_id;

	[SerializeField]
	public int daylight_type;

	public override string PrimaryKey {
		get {
			return this.id.ToString();
		}
	}

	/// <summary>
	/// obj is cast to int, so a string or any other boxed type throws; unknown search options match
	/// nothing.
	/// </summary>
	public override bool IsMatch (string searchObject, object obj)
	{
		bool ret = false;

		switch(searchObject) {
		case "id":
			ret = ((int)obj == this.id) ? true : false;
			break;
		case "set_id":
			ret = ((int)obj == this.set_id) ? true : false;
			break;
		default:
			break;
		}

		return ret;
	}

	public static BgSoundSetData GetMaster(int primaryKey)
	{
		BgSoundSetData ret = null;

		BgSoundSetList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BgSoundSetData) as BgSoundSetList;

		ret = list.Search(primaryKey.ToString()) as BgSoundSetData;

		return ret;
	}

	public static BgSoundSetData GetMasterFromSetID(int setId)
	{
		BgSoundSetData[] list = null;

		BgSoundSetList soundSetList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BgSoundSetData) as BgSoundSetList;

		// BgSoundSetList returns a one-slot array holding null when no record has this set_id, so
		// in that case there is no record to pick.
		list = soundSetList.SearchAll("set_id",setId) as BgSoundSetData[];

		int idx = InGameRand.RangeInt(0,list.Length);

		return list[idx];
	}
}
}
