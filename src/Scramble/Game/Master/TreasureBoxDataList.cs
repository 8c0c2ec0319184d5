/*
 * A list whose Search and SearchAll always return null and whose Sort does nothing, so lookups
 * must use the inherited AbstractList members.
 */
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
public class TreasureBoxDataList: AbstractList
{
	public TreasureBoxDataList()
		: base()
	{
	}
	
	public override AbstractData Search(string searchOption, object searchObject)
	{
		return null;
	}
	
	public override AbstractData[] SearchAll(string searchOption, object searchObject)
	{
		return null;
	}

	public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
	{
	}
	
}
}
