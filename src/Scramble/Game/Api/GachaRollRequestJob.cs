/*
 * Posts a roll for one gacha detail id to the roll endpoint and reads the reply as a
 * GachaRollResponse. An error body is parsed as a common error response. A code starting with "E2"
 * shows a dialog whose close callback clears the HTTP error callback and changes to the
 * EntryPointSub scene with Gacha as the next scene. Every other error goes to the base handler.
 */
namespace Scramble.Game.Api
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	using Norberex.BaseSystem.Http;
	using Norberex.BaseSystem.Scene;

	using Scramble.Lib.Api;
	using Scramble.Lib.Device;
	using Scramble.Lib.Util;

	[Serializable]
	public class GachaRollRequestJob : AbstractApiRequestJob<GachaRollResponse>
	{

		/// <summary>
		/// The request body has one serialized field, card_gacha_detail_id, which picks the gacha
		/// detail to roll.
		/// </summary>
		[Serializable]
		public class ReqParam: AbstractHttpJsonRequestParam 
		{
			[SerializeField]
			private int card_gacha_detail_id;

			public ReqParam( int _card_gacha_detail_id )
			{
				card_gacha_detail_id = _card_gacha_detail_id;
			}
		}

		public GachaRollRequestJob( ReqParam param )
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
		{
			
		}

		static private string URL
		{
			get
			{ 
				return  ServerURL.CreateApiURL("api/card_gachas/roll");
			}
		}

		// Overwrite override the error callback with special handling
		internal override void OnErrorResponce( System.Object error )
		{
			WWW www = (WWW)error;
			bool hashCheck;
			CommonResponse<ErrorHnaderResponse> commonRes;
			
			// If the body cannot be decoded or parsed, the error falls back to the base handler
			// and nothing else runs.
			try
			{
				string str = WWWFactory.ParseBytesToString(www, out hashCheck);
				commonRes = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(str);
				commonRes.isValidHash = hashCheck;
			}
			catch(Exception)
			{
				// とりあえず伝播
				base.OnErrorResponce(error);
				return;
			}
			
			// Message and ErrorCode must both be present before the code is checked; otherwise the
			// base handler takes the error.
			if(commonRes != null && commonRes.Message != null && commonRes.ErrorCode != null)
			{
				HttpManager mng = HttpManager.Instance;

				//ガシャを引く
				if (commonRes.ErrorCode.StartsWith("E2"))
				{
					ScrambleDialogUtil.Setup_NormalError(commonRes.ErrorCode, commonRes.Message, delegate()
						{
							// エラーコールバックをクリアしておく
							HttpManager.Instance.SetErrorCallback(null);

							// The scene parameters set nextScene to Gacha and download to true for
							// the EntryPointSub scene.
							var sceneChangeParam = new Dictionary<string, object>(2);
							sceneChangeParam.Add("nextScene", "Gacha");
							sceneChangeParam.Add("download", true);
							SceneChanger.Instance.Change("EntryPointSub", sceneChangeParam);
						}, 
						null
					);

					// Returning here stops the base handler from also handling this error after
					// the dialog is set up.
					return;
				}
			}

			// 伝播
			base.OnErrorResponce(error);
		}
	}
}
