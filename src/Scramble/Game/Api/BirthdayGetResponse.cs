/*
 * Execute wraps the birthday string in a BirthdayData and replaces the pooled birthday entry. It
 * clears first, then adds through AddData, which picks the category from the object.
 */
using Norberex.BaseSystem.Http;
using System;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BirthdayGetResponse : AbstractApiResponse {
		[SerializeField]public string birthday;
		public override void Execute ()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserBirthdayData);

			BirthdayData data = new BirthdayData();
			data.birthday = birthday;
			ServerDataPool.Instance.AddData(data);
		}
	}
}
