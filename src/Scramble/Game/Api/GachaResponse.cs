/*
 * Stores a gacha list response in the shared ServerDataPool. Each of the three gacha data types is
 * cleared and then refilled from the matching deserialized array, so the pool holds only this
 * response's gacha masters, tickets and monthly pass entries.
 */
namespace Scramble.Game.Api
{
    using System;
    using UnityEngine;

    using Scramble.Lib;
    using Scramble.Lib.Api;
    using Scramble.Lib.Util;
    using Scramble.Game.Master;

    using Norberex.BaseSystem.Http;

    [Serializable]
    public class GachaResponse : AbstractApiResponse
    {
        [SerializeField]
        public GachaMasterData[] card_gachas;
        [SerializeField]
        public GachaTicketData[] gacha_tickets;
        [SerializeField]
        public GachaMonthlyPassData[] monthly_pass;

        /// <summary>
        /// All three clears run before any add, so entries from an earlier response never mix with
        /// this one.
        /// </summary>
        public override void Execute()
        {
            ServerDataPool sd = ServerDataPool.Instance;
            sd.Clear(ServerDataPool.eDataType.GachaData);
            sd.Clear(ServerDataPool.eDataType.GachaTicketData);
            sd.Clear(ServerDataPool.eDataType.GachaMonthlyPassData);//ガシャ画面用のマンスリーパスデータ

            sd.AddData(ServerDataPool.eDataType.GachaData, card_gachas);
            sd.AddData(ServerDataPool.eDataType.GachaTicketData, gacha_tickets);
            sd.AddData(ServerDataPool.eDataType.GachaMonthlyPassData, monthly_pass);//ガシャ画面用のマンスリーパスデータ
        }
    }

  
}
