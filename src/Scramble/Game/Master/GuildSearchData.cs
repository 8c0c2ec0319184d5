/*
 * One guild search hit: the guild and its members. The key is the guild's id, so guild must be set
 * before PrimaryKey is read; IsMatch accepts every search.
 */
using UnityEngine;
using System;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// ギルド検索データ
	/// </summary>
	[Serializable]
	public class GuildSearchData : AbstractData
	{

		public GuildBase guild;

		public GuildMember[] guild_members;

		public override string PrimaryKey
		{
			get
			{
				return string.Empty + guild.id ;
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
