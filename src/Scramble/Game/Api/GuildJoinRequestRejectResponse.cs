using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルド入会リクエストを拒否するAPIのレスポンス
    /// </summary>
    [System.Serializable]
    public class GuildJoinRequestRejectResponse : AbstractApiResponse
    {
        /// <summary>
        /// ギルド入会リクエストを拒否するAPIのレスポンス
        /// </summary>
        public GuildJoinRequestRejectResponse() { }

        /// <summary>
        /// praramを流し込んだ後に
        /// 必要な動き
        /// </summary>
        public override void Execute()
        {
            //! 何も起きない！
        }
    }
}
