/*
 * Posts the id of the user card whose single ability should level up as JSON to the
 * level_up_single_ability endpoint, and parses the reply as SingleAbilityPowerUpResponse.
 */
using UnityEngine;
using UnityEngine.UI; 
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
    [System.Serializable]
	public class SingleAbilityPowerUpRequestJob : AbstractApiRequestJob<SingleAbilityPowerUpResponse>{
		[System.Serializable]
		public class SingleAbilityPowerUpData{
			[SerializeField] public int target_user_card_id;

			public SingleAbilityPowerUpData(int _target_user_card_id) {
				this.target_user_card_id = _target_user_card_id;
			}
		}
		
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam{
			/// <summary>
			/// Private and set only by the constructor, so a ReqParam carries the id it was built
			/// with.
			/// </summary>
			[SerializeField] private int target_user_card_id;

			public ReqParam(int _target_user_card_id){
				target_user_card_id = _target_user_card_id;
			}
		}
		
		
		private static string URL{
			get { return ServerURL.CreateApiURL("api/user_cards/level_up_single_ability"); }
		}
		
		public SingleAbilityPowerUpRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param){
			
		}
	}
}
