/*
 * Takes the decoded reply of a single-ability power-up call and pushes its user record, card list
 * and ability-material list into the shared ServerDataPool singleton, where other code reads them.
 */
using UnityEngine;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class SingleAbilityPowerUpResponse : Scramble.Lib.Api.AbstractApiResponse {
		public SingleAbilityPowerUpResponse() : base() {
		}
		#pragma warning disable 0649
		[SerializeField]
		private Scramble.Game.Master.UserData user;
		[SerializeField]
		private Scramble.Game.Master.UserCardData[] user_cards;
		[SerializeField]
		private Scramble.Game.Master.UserSingleAbilityMaterials[] user_single_ability_materials;
		#pragma warning restore 0649

		public override void Execute() {
			Scramble.Lib.Api.ServerDataPool serverDataPool = Scramble.Lib.Api.ServerDataPool.Instance;
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserData
				, this.user);
			serverDataPool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserCardData
				, this.user_cards);
			// The materials go through the AddData overload without an eDataType argument. Nothing
			// in Execute clears any pooled type before these adds.
			serverDataPool.AddData(this.user_single_ability_materials);
		}
	}
}
