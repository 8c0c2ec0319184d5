/*
 * Prepares a limit-break effect screen for one card. Init instantiates every configured
 * InstanceObject, and the OnInstance methods take the resulting card view and ability panels.
 * After the base setup finishes, Setup fills those panels with before and after values. Setup
 * relies on all three references already being set.
 */
using System.Collections;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using UnityEngine;

namespace Scramble.Game.Servant.UI
{

    public class LimitOverEffects : EffectsBase
    {
        [SerializeField]
        private System.Collections.Generic.List<InstanceObject> m_instanceObjects;

        MenuParts_ServantStatusAbility m_beforeSingleAbility;
        MenuParts_ServantStatusAbility m_afterSingleAbility;

        CardView m_afterCard;

        /// <summary>インスタンス化される予定の後のカードをあらかじめ指定しておく</summary>
        /// <param name="go">カードのオブジェクト</param>
        public void OnInstanceAfterCard(GameObject go)
        {
            // Holds the card view that Setup fills with the card's latest data.
            m_afterCard = go.GetComponent<CardView>();
        }
        public void OnInstanceBeforeSkill(GameObject go)
        {
            m_beforeSingleAbility = go.GetComponent<MenuParts_ServantStatusAbility>();
        }
        public void OnInstanceAfterSkill(GameObject go)
        {
            m_afterSingleAbility = go.GetComponent<MenuParts_ServantStatusAbility>();
        }
        public override void Init()
        {
            base.Init();
            foreach (var instance in m_instanceObjects)
            {
                instance.Instantiate();
            }
        }

        /// <summary>セットアップを行う</summary>
        /// <param name="userCardData">ユーザーが持っているカードのデータ</param>
        public override IEnumerator Setup(UserCardData userCardData)
        {
            yield return base.Setup(userCardData);
            var limitOverTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardLimitbreakTablesMasterData) as CardLimitbreakTablesMasterDataList;
            var limitOverTable = limitOverTables.GetNextLimitbreakTable(userCardData);
            // The experience needed is the need_exp of the next limit-break table for this card.
            this.expCount = limitOverTable.need_exp;
            // The state machine's isLock flag is true only while the card has no limit breaks yet.
            fsm.FsmVariables.GetFsmBool("isLock").Value = userCardData.limit_break == 0;
            beforeLevel.text = userCardData.NowUpperLimitLevel.ToString();   //レベルに変更
            // Before shows the current level cap; after shows the cap reached with one more limit
            // break.
            afterLevel.text = userCardData.GetLimitBreakLevel(1).ToString(); //レベルに変更

            // The before panel uses the current data, while the after panel and after card use
            // GetLatestData; both panels share the same card master.
            m_beforeSingleAbility.Setup(userCardData, userCardData.GetCardMaster());
            m_afterSingleAbility.Setup(userCardData.GetLatestData(), userCardData.GetCardMaster());
            m_afterCard.Setup(userCardData.GetLatestData());
        }
        /// <summary>ボイスを再生</summary>
        public void PlayVoice()
        {
        }
    }
}
