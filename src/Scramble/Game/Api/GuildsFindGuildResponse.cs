/*
 * Replaces the pooled GuildListSearchData with the guild list from a search response.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルド一覧A/Bを取得するAPIのレスポンス
    /// </summary>
    [System.Serializable]
    public class GuildsFindGuildResponse : AbstractApiResponse
    {
        //ギルド一覧(all)
        [SerializeField]
		private GuildSearchData[] guilds;

        /// <summary>
        /// ギルド一覧A/Bを取得するAPIのレスポンス
        /// </summary>
        public GuildsFindGuildResponse() { }

        /// <summary>
        /// praramを流し込んだ後に
        /// 必要な動き
        /// </summary>
		public override void Execute ()
		{
			//サーバーから受け取ったデータ領域のクリア
			ServerDataPool.Instance.Clear (ServerDataPool.eDataType.GuildListSearchData);
			// The list is added exactly as received, after the clear, so the pool holds only this
			// search's result.
			ServerDataPool.Instance.AddData (ServerDataPool.eDataType.GuildListSearchData, guilds);
		}
    }

    
}
