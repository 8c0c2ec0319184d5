/*
 * Asks the server for the master-data version and stores the answer in ServerDataPool. One
 * constructor posts a ReqParam holding a host string. The parameterless constructor posts with a
 * null parameter object. CheckMasterVersionResponse receives host and version and, in Execute,
 * copies both into a CheckMasterVersionData entry in the pool.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	
	/// <summary>マスターバージョン確認リクエストジョブ</summary>
	[System.Serializable]
	public class CheckMasterVersionRequestJob : AbstractApiRequestJob<CheckMasterVersionResponse>
	{
		/// <summary> リクエストパラム</summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>host</summary>
			[SerializeField]
			private string host;

			/// <summary>マスターバージョン確認のリクエストパラムを作成します。</summary>
			public ReqParam(string _host)
			{
				// The field is named host so that JsonUtility-style serialization emits it under
				// that key.
				host = _host;
			}
		}
		
		/// <summary> コンストラクタ </summary>
		public CheckMasterVersionRequestJob(ReqParam param) : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}


		/// <summary> コンストラクタ </summary>
		public CheckMasterVersionRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
		{
		}


		/// <summary>リクエストURL</summary>
		static private string URL
		{
			// Evaluated during base construction, so both constructors target the same get_version
			// path.
			get { return ServerURL.CreateApiURL("api/masters/get_version"); }
		}
	}
	
	/// <summary>マスターバージョン確認レスポンス</summary>
	[System.Serializable]
	public class CheckMasterVersionResponse : AbstractApiResponse
	{
		/// <summary>hostを返す（一致確認してください）</summary>
		[SerializeField] public string host;
		
		/// <summary>マスターのバージョンを返す</summary>
		[SerializeField] public string version;

		public CheckMasterVersionResponse()
		{
		}


		public override void Execute()
		{
			// The pool receives a separate CheckMasterVersionData rather than this response
			// object, so later readers look the pair up by data type.
			CheckMasterVersionData data = new CheckMasterVersionData();
			data.host = host;
			data.version = version;

			// No Clear precedes this AddData, unlike the reward and deposit responses.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.CheckMasterVersionData, data);
		}
	}
}
