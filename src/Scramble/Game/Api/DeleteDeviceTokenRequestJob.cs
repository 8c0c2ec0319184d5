/*
 * Defines a job that sends a JSON POST with no parameters to the delete-device-token API path. Its
 * response type's Execute does nothing.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;
using System;

namespace Scramble.Game.Api{
[System.Serializable]
public class DeleteDeviceTokenRequestJob : AbstractApiRequestJob<DeleteDeviceTokenResponse>
{
	public DeleteDeviceTokenRequestJob() : base(URL,eRequestType.JSON_POST, null, null) {}

	static string URL
	{
		get
		{
			return ServerURL.CreateApiURL("api/users/delete_device_token");
		}
	}

	/// <summary>
	/// Left empty, so a reply triggers no handling in this job.
	/// </summary>
	internal override void OnReceiveResponce(object obj)
	{}
}

[System.Serializable]
public class DeleteDeviceTokenResponse : AbstractApiResponse
{
	public DeleteDeviceTokenResponse () : base() {}

	public override void Execute ()
	{
		return;
	}
}
}
