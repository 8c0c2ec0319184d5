using System;
using Scramble.Lib.Api;
namespace Scramble.Game.Master
{
	/// <summary>
	/// ギルド場所データ
	/// </summary>
	[Serializable]
	public class GuildLocationData : IdMatchData
	{
		// 名称
		public string name;
	}
}
