/*
 * Posts to api/users/recovery_stamina. The request parameters come from the ArcanaRecoveryData
 * already held in ServerDataPool rather than from constructor arguments.
 */
using System;
using UnityEngine;

using Scramble.Lib.Api;
using Norberex.BaseSystem.Http;
using Scramble.Game;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{

	public class RecoveryStaminaRequestJob : AbstractApiRequestJob<RecoveryStaminaResponse>
	{
		public RecoveryStaminaRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
		{
		}

		[Serializable] public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] private string type;
			[SerializeField] private int detail_id;
			[SerializeField] private int treasure_box_id;

			public ReqParam()
			{
				// 再開情報から取得してパラメータを作る
				ArcanaRecoveryData recoveryData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArcanaRecoveryData).GetAtIdx(0) as ArcanaRecoveryData;
				if (recoveryData != null)
				{
					type = recoveryData.type;
					detail_id = recoveryData.detail_id;
					treasure_box_id = recoveryData.treasure_box_id;
				}
				else
				{
					type = string.Empty;
					detail_id = 0;
					treasure_box_id = 0;
				}
			}
		}

		private static string URL { get { return ServerURL.CreateApiURL("api/users/recovery_stamina"); } }
	}

}
//EOF
