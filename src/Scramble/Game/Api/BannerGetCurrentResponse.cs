/*
 * Replaces the pooled banner entries with the banners array from the reply. The category is
 * cleared before the add, so older banners do not remain beside the new ones.
 */
using Norberex.BaseSystem.Http;
using System;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BannerGetCurrentResponse : AbstractApiResponse {
		[SerializeField]public BannerData[] banners;
		public override void Execute ()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.BannerData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.BannerData, banners);
		}
	}
}
