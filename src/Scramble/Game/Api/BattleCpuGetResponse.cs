/*
 * Execute replaces the pooled CPU opponent with cpu_user from the reply. It clears the category
 * before adding, so a previously fetched opponent does not linger beside the new one.
 */
using Norberex.BaseSystem.Http;
using System;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleCpuGetResponse : AbstractApiResponse {
		[SerializeField]public BattleCpuData cpu_user;
		public override void Execute ()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.BattleCpuData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.BattleCpuData, cpu_user);
		}
	}
}
