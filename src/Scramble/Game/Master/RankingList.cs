/*
 * Looks up RankingData by name through the inherited dictionary. SearchAll always returns null,
 * and Sort leaves the order unchanged.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class RankingList : AbstractList
	{
		public RankingList() : base()
		{
		}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		public override AbstractData Search(string searchOption, System.Object searchObject)
		{
			// For any option other than "name", the result is this empty new RankingData, not
			// null.
			RankingData result = new RankingData();
			
			switch (searchOption)
			{
				case "name":
					result = GetDataAtName(searchObject.ToString());
					break;
			}
			
			return result;
		}

		public override AbstractData[] SearchAll(string searchOption, System.Object searchObject)
		{
			return null;
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
		}

		private RankingData GetDataAtName(string name)
		{
			return (RankingData)dictionary[name];
		}
	}
}
