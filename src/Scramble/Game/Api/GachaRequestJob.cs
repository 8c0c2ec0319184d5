using System;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ガチャ一覧取得API
    /// </summary>
    [System.Serializable]
    public class GachaRequestJob : AbstractApiRequestJob<GachaResponse>
	{
		//================================================================================
		// Constructors.
		//================================================================================
		public GachaRequestJob() : base(URL, eRequestType.JSON_POST, null, null)
		{
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/card_gachas/get_card_gacha"); } }
    }
}
