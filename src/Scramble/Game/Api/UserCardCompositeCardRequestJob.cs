/*
 * Posts a card growth request as JSON to the composite_card endpoint. The body names the target
 * user card, whether ether is used and a level. UserCardCompositeCardResponse pools the updated
 * user, cards and materials.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	// カード成長API
	public class UserCardCompositeCardRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<UserCardCompositeCardResponse> {
		#region 通信パラメータ送受信構造体  
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField] private int		target_user_card_id		= 0;		//対象とするカードのID
			[SerializeField] private bool 	    use_ether               = false;    //エーテルを使用するか
            [SerializeField] private int        level                   = 0;        //最大レベルは任意に変更可能
			#pragma warning restore 0649

            /// <summary>
            /// The field defaults of 0 and false are always overwritten here, so each job sends
            /// exactly the values passed in.
            /// </summary>
            public ReqParam(int _target_user_card_id, bool _use_ether, int _level) {
                target_user_card_id= _target_user_card_id;
                use_ether=_use_ether;
                level=_level;
            }
		}
		#endregion

		public UserCardCompositeCardRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/user_cards/composite_card");
			}
		}
	}
}
