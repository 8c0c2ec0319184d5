/*
 * Bundles the battle data, guild mimic battle id and room id into one GuildMimicBattleData and
 * appends it to the GuildMimicBattle pool without clearing earlier entries.
 */
using UnityEngine;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class GuildRecruitMimicBattleResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public BattleGetData battle = null;

		[SerializeField]
		public int guild_mimic_battle_id = 0;
		[SerializeField]
		public string room_id;

		public GuildRecruitMimicBattleResponse() {}
		public override void Execute()
		{
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildMimicBattle, new GuildMimicBattleData(this.battle, this.guild_mimic_battle_id, this.room_id));
		}
	}
}
