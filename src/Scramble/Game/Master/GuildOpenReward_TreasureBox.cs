using UnityEngine;
using System;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
    /// ギルド宝箱を開けたときに出現する宝箱内容
	/// </summary>
	[Serializable]
	public class GuildOpenReward_TreasureBox : IdMatchData
	{
		/// <summary>報酬の種類</summary>
		public int type;
		/// <summary>報酬のIDを指定する</summary>
		public int master_id;
		/// <summary>报酬の数</summary>
		public int quantity;
		/// <summary>新規取得か否か</summary>
		public bool is_new;
	}
}
