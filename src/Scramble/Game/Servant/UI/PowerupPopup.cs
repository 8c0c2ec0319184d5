/*
 * Confirms a card power-up. The shared base popup handles the material checks, while this class
 * supplies the power-up material type, the soul, ether and gold costs and a parameter preview.
 * Each cost getter reads the card's next-level row from the composite tables kept in the server
 * data pool. The two-argument Setup picks the target level and hands off to the full overload,
 * which runs the base setup before filling the preview.
 */
using UnityEngine;
using Scramble.Game.Master;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Sound;
using UnityEngine.Events;
using Scramble.Game.Common;

namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// パワーアップ素材確認ポップアップ
    /// </summary>
    public class PowerupPopup : ConfirmMaterialPopupBase
    {
        [UnityEngine.SerializeField] MenuParts_ServantParameterView m_ParameterView;

        // アクティブな素材タイプ
        public override UserMaterialData.eType materialType { get { return UserMaterialData.eType.PowerupMaterial; } }

        public int TargetLevel { get { return base.m_TargetLevel; } }


        /// <summary>
        /// 必要ソウル取得
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public override int GetNeedSoul(UserCardData card)
        {
            var cardCompositeTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;
            var master = cardCompositeTables.GetNextLevelTable(card);
            return master.need_medal;
        }
        /// <summary>
        /// 必要エーテル
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public override int GetNeedEther(UserCardData card)
        {
            var cardCompositeTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;
            var master = cardCompositeTables.GetNextLevelTable(card);
            return master.need_ether;

        }
        /// <summary>
        /// 必要ゴールド取得
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public override int GetNeedGold(UserCardData card)
        {
            var cardCompositeTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;
            var master = cardCompositeTables.GetNextLevelTable(card);
            return master.pay_gold;
        }

        public override int Setup(UserCardData card, bool isUseSoul)
        {
            // A card below its current cap rises one level; at the cap the target equals the
            // current level, e.g. level 40 with cap 40 stays at 40.
            int targetLevel = card.level + 1;
            if (card.level >= card.NowUpperLimitLevel)
                targetLevel = card.level;
            
            var noEnoughCount = Setup(card,card.level, targetLevel, isUseSoul);

            return noEnoughCount;

        }

        public override int Setup(UserCardData card, int nowLevel, int targetLevel, bool isUseSoul)
        {

            // The base call returns the number of costs the player cannot cover, and that count is
            // passed back to the caller unchanged.
            var noEnoughCount = base.Setup(card, nowLevel, targetLevel, isUseSoul);

            // The preview compares the card's parameters at nowLevel and at targetLevel.
            m_ParameterView.SetParameter(card.GetCardMaster().unit_detail_table_id, nowLevel, targetLevel, true, true);

            return noEnoughCount;
        }

    };
}
