/*
 * Stores the server configuration from the response in the ServerDataPool, replacing any earlier
 * configuration entry.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Util;
	using Scramble.Lib.Api;
    using Scramble.Game.Master;

    [Serializable]
	public class GetConfigResponse : AbstractApiResponse
	{
        [SerializeField]
        public APIConfigResponseData server_config;

		/// <summary>
		/// Copies the nine listed fields into a new APIConfigResponseData instead of storing
		/// server_config itself. server_config must be non-null, or the first copy throws.
		/// </summary>
		public override void Execute()
		{
			ServerDataPool sd = ServerDataPool.Instance;
			sd.Clear(ServerDataPool.eDataType.APIConfigResponseData);

			APIConfigResponseData data = new APIConfigResponseData ();
			data.api_server 			= server_config.api_server;
			data.file_server 			= server_config.file_server;
			data.photon_address			= server_config.photon_address;
			data.photon_auth_index 		= server_config.photon_auth_index;
			data.host_name 				= server_config.host_name;
			data.available_smart_beat	= server_config.available_smart_beat;
			data.contract_url			= server_config.contract_url;
			data.store_review_url		= server_config.store_review_url;
			data.is_show_review			= server_config.is_show_review;

			sd.AddData(ServerDataPool.eDataType.APIConfigResponseData, data);
		}
	}
}
