/*
 * Sends the device's iOS push token and FCM registration id as JSON to the update_device_token
 * endpoint. Callers wrap the two strings in UpdateDeviceTokenData, and ReqParam copies them into
 * the request body.
 */
using UnityEngine;
using System;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateDeviceTokenRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<UpdateDeviceTokenResponse> {
		#region 通信パラメータ送受信構造体
		[System.Serializable]
		public class UpdateDeviceTokenData{
			#pragma warning disable 0649
			[SerializeField]
			public string ios_device_token;
			[SerializeField]
			public string fcm_registration_id;
			#pragma warning restore 0649
			
			public UpdateDeviceTokenData(string _ios_device_token, string _fcm_registration_id ){
				ios_device_token = _ios_device_token;
				fcm_registration_id = _fcm_registration_id;
			}
			
		}
		
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private string ios_device_token;
			[SerializeField]
			private string fcm_registration_id;
			#pragma warning restore 0649
			
			public ReqParam(UpdateDeviceTokenData data) {
				ios_device_token = data.ios_device_token;
				fcm_registration_id = data.fcm_registration_id;
			}
		}
		#endregion

		public UpdateDeviceTokenRequestJob(ReqParam param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}

		private static string URL{
			get{
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/users/update_device_token");
			}
		}
		
		/// <summary>
		/// This empty override replaces the base OnReceiveResponce without calling it, so none of
		/// the base class's reply handling runs for this job. UpdateDeviceTokenResponse.Execute is
		/// also empty.
		/// </summary>
		internal override void OnReceiveResponce(object obj){}

	}
}
