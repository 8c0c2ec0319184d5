/*
 * Popup that confirms release or power-up of a card's single ability, showing the next level's
 * text, the orb and gold costs, and whether the player can pay. Setup fills the view and wires the
 * buttons. A press on an enabled button runs CoPowerUp, which calls the API and then closes
 * through CloseWindow. m_isApiProcessing ignores repeat presses and stops the cancel button from
 * closing mid-request, while SetupTouchBlock locks input during a request or close. The close
 * callback receives true only when the window closes after a power-up request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonLib;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using Scramble.Game.Master;

namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// シングルアビリティの解放確認ポップアップ
    /// </summary>
    public class AbilityPowerUpPopup : PopupRoot
    {
        [SerializeField]
        protected GameObject m_RaycastBlockerObj;

        [SerializeField]
        protected MenuParts_ButtonSwitch m_ReleaseButton;
        [SerializeField]
        protected MenuParts_ButtonSwitch m_PowerUpButton;

        [SerializeField]
        protected Button m_CancelButton;

        [SerializeField]
        Parts_ExchangeParameter m_GoldParameter;
        [SerializeField]
        Parts_ExchangeParameter m_MaterialParameter;

        [SerializeField]
        GameObject m_ReleaseModeObject;
        [SerializeField]
        GameObject m_PowerUpModeObject;

        [SerializeField]
        Text m_CardNameText;
        [SerializeField]
        Text m_AbilityTitleText;
        [SerializeField]
        Text m_AbilityDetailText;

        System.Action<bool> m_CloseCallBack;

        private bool m_isApiProcessing;

        /// <summary>
        /// カードデータからSetup
        /// </summary>
        public void Setup(UserCardData card, bool isPowerUp, System.Action<bool> closeCallBack = null)
        {
            SingleAbilityMasterData ability = card.GetCardMaster().GetUnitMaster().GetSingleAbility();
            // With no single ability the popup closes at once, and the callback receives false.
            if (ability == null)
            {
                // 存在しない場合鍛錬できないので
                CloseWindow();
                return;
            }

            m_isApiProcessing = false;

            var userData = UserData.GetData();

            m_ReleaseModeObject.SetActive(!isPowerUp);
            m_PowerUpModeObject.SetActive(isPowerUp);

            m_CardNameText.text = card.GetCardMaster().name;

            // リリース後のLevel+1の内容を説明
            int abilityLevel = card.Single_Ability_Level;
            // Text and costs describe the next level, so a card at level 2 shows level 3 and that
            // level's table row.
            ++abilityLevel;

            m_AbilityTitleText.text = ability.GetAbilityTitle(abilityLevel);
            m_AbilityDetailText.text = ability.GetAbilityDescription(abilityLevel);

            SingleAbilityLevelTablesMasterData useSAData = SingleAbilityLevelTablesMasterData.GetDataAtRarityAndLevel(card.rarity, card.Single_Ability_Level + 1);

            var saMaterialData = UserSingleAbilityMaterials.GetDataWithRarity(card.rarity);

            // A missing material record for this rarity counts as zero owned.
            int haveM = (saMaterialData != null) ? saMaterialData.quantity : 0;
            int needM = useSAData.need_orb;

            var useItemType = Parts_ExchangeParameter.UseItemType.BronzeOrb;

            // カードレアリティから解放素材を決める
            switch (card.rarity)
            {
                // Rarities not listed here keep the bronze orb default.
                case CardMasterData.eRarity.NORMAL: useItemType = Parts_ExchangeParameter.UseItemType.BronzeOrb; break;
                case CardMasterData.eRarity.RARE: useItemType = Parts_ExchangeParameter.UseItemType.SilverOrb; break;
                case CardMasterData.eRarity.SUPERRARE: useItemType = Parts_ExchangeParameter.UseItemType.GoldOrb; break;
                case CardMasterData.eRarity.ULTIMATERARE: useItemType = Parts_ExchangeParameter.UseItemType.LegendaryOrb; break;
            }

            m_MaterialParameter.Setup(useItemType, haveM, needM, 0);

            // ゴールドの現在数量と、満たしているかの確認
            int haveG = userData.gold;
            int needG = useSAData.pay_gold;
            m_GoldParameter.Setup(Parts_ExchangeParameter.UseItemType.Gold, haveG, needG, 0);

            bool isMeetM = needM <= haveM;
            bool isMeetG = needG <= haveG;

            string cannotMessage = string.Empty;
            // When both material and gold are short, the gold message overwrites the material one.
            if (!isMeetM || !isMeetG)
            {
                if (!isMeetM)
                {
                    cannotMessage = "素材が足りません";
                }
                if (!isMeetG)
                {
                    cannotMessage = "ゴールドが足りません";
                }
            }
            // Both buttons are active only when material and gold both suffice; otherwise their
            // off listeners, set below, show cannotMessage.
            m_ReleaseButton.IsActiveButton = isMeetM && isMeetG;
            m_PowerUpButton.IsActiveButton = isMeetM && isMeetG;

            m_CloseCallBack = closeCallBack;

            m_CancelButton.onClick.AddListener(OnPushCloseButton);

            m_ReleaseButton.SetOnListener(() => OnPushPowerUpButton(card.id));
            m_ReleaseButton.SetOffListener(() => OnPushPowerUpOffButton(cannotMessage));
            m_PowerUpButton.SetOnListener(() => OnPushPowerUpButton(card.id));
            m_PowerUpButton.SetOffListener(() => OnPushPowerUpOffButton(cannotMessage));

            // Input is unlocked before opening, so the cancel button starts out usable.
            SetupTouchBlock(false);
            Open();
        }

        /// <summary>
        /// ×ボタンを押下したら
        /// </summary>
        public void OnPushCloseButton()
        {
            // Touches stay blocked even while a request is running, and closing is then left to
            // CoPowerUp.
            SetupTouchBlock(true);
            if (!m_isApiProcessing)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// 準備中(解放条件がすべて満たしていない場合)
        /// </summary>
        public void OnPushPowerUpOffButton(string message)
        {
            AlertMessage.Instance.PlayAlert(message);
        }

        /// <summary>
        /// 開放を実行するボタンを押下したら
        /// </summary>
        public void OnPushPowerUpButton(int userCardId)
        {
            // A second press while the request runs is ignored.
            if (m_isApiProcessing) { return; }
            m_isApiProcessing = true;
            SetupTouchBlock(true);
            StartCoroutine(CoPowerUp(userCardId));
        }

        /// <summary>
        /// 鍛錬実行
        /// </summary>
        IEnumerator CoPowerUp(int userCardId)
        {
            // API叩く
            yield return Apis.Api_SingleAbilityPowerUp(userCardId);
            // 親を閉じる
            CloseWindow(true);
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        private void CloseWindow(bool isAction = false)
        {
            // Earlier close listeners are replaced so the callback runs once per close, and the
            // touch lock and processing flag are cleared only after the close completes.
            onClosed.RemoveAllListeners();
            onClosed.AddListener(() => 
            {
                if (m_CloseCallBack != null)
                {
                    m_CloseCallBack(isAction);
                }
                SetupTouchBlock(false);
                m_isApiProcessing = false;
            });
            Close();
        }

        private void SetupTouchBlock(bool isBlock)
        {
            m_CancelButton.interactable = !isBlock;
            m_RaycastBlockerObj.SetActive(isBlock);
            // The back-button setting is set through the type, not an instance, so it is not tied
            // to this popup.
            BackEventListenerComponent.isBackButtonEnabled = !isBlock;
        }
    }
}
