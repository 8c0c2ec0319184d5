/*
 * Runs a card power-up flow driven by a PlayMaker state machine. Setup builds the material model
 * and sends the soul or ether start event, and the private steps prepare the popup, call the
 * power-up API, play the effect and report the updated card. Both the API completion and the
 * effect's close send "NEXT" to move the machine on. m_SoulPowerUpMode, set in the preparation
 * step, later picks the API flag and the effect variant; the popup and effect references come from
 * the OnInstance handlers.
 */
using DG.Tweening;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Servant.Model;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// 強化素材関連エフェクト呼び出し.
    /// ※サーバと一次通信するので注意.
    /// </summary>
    public class UIExchange : MonoBehaviour
    {
        #region <filed>

        public enum eType
        {
            POWERUP_SOUL,
            POWERUP_ETHER,
            NONE,
        }
        [UnityEngine.SerializeField] PlayMakerFSM m_fsm;

        [UnityEngine.SerializeField] ShareParts_ServantDetailStatusInstance m_detailStatus;
        
        PowerupPopup    m_powerupPopup;
        PowerupEffects  m_powerupEffects;

        ExchangeMaterialModel m_model;

        /// <summary>
        /// Number of costs the player cannot cover, as returned by the popup's Setup.
        /// </summary>
        int  m_noEnoughCount;
        bool m_SoulPowerUpMode;

        public UIExchange.eType type;

        public UnityEvent onUpdateCard = new UnityEvent();
        #endregion


        /// <summary>
        /// Closes the popup only if it is open, so entering this state twice does no harm.
        /// </summary>
        private void Idle()
        {
            if (m_powerupPopup.isOpened)
            {
                m_powerupPopup.Close(false);
            }
        }

        private void FSM_SoulPowerup()
        {
            m_SoulPowerUpMode = true;
            // The popup works out the target level and the shortages, and the model's target
            // material then follows the popup's material type.
            m_noEnoughCount = m_powerupPopup.Setup(m_model.userCardData, m_SoulPowerUpMode);
            m_model.toMaterial = m_model.GetUserMaterialData(m_powerupPopup.materialType);
        }

        private void FSM_EtherPowerup()
        {
            m_SoulPowerUpMode = false;
            m_noEnoughCount = m_powerupPopup.Setup(m_model.userCardData, m_SoulPowerUpMode);
            m_model.toMaterial = m_model.GetUserMaterialData(m_powerupPopup.materialType);
        }

        private void PowerupEffect()
        {
            StartCoroutine(ExecutePowerupEffect());
        }

        private IEnumerator ExecutePowerupEffect()
        {
            // The effect setup is awaited before the screen changes, so its level-up values are
            // ready when it opens.
            yield return m_powerupEffects.Setup(m_model.userCardData, m_SoulPowerUpMode, m_powerupPopup.TargetLevel);

            m_detailStatus.gameObject.SetActive(false);
            m_powerupPopup.Close(true);
            AlertMessage.Instance.SetActive(false);
            m_powerupEffects.Open();

        }

        private void SendPowerupAPI()
        {
            // The API flag is the inverse of soul mode, so it is true for an ether power-up; the
            // target level comes from the popup.
            var api = ExecuteAPI(Apis.Api_PowerUpCard(m_model.userCardData.id, !m_SoulPowerUpMode, m_powerupPopup.TargetLevel), () => 
            {
                m_fsm.SendEvent("NEXT");
            });

            StartCoroutine(api);
        }

        private IEnumerator SendExchangeAPI()
        {
            yield return null;
        }

        private void UpdateCardList()
        {
            onUpdateCard.Invoke();

            PlayGainExpEffect();
        }

        #region [debug]

        public void OnInstancePowerupPopup(UnityEngine.GameObject go)
        {
            m_powerupPopup = go.GetComponent<PowerupPopup>();
            // The popup starts hidden until a power-up state opens it.
            m_powerupPopup.gameObject.SetActive(false);
        }

        public void OnInstancePowerupEffects(UnityEngine.GameObject go)
        {
            m_powerupEffects = go.GetComponent<PowerupEffects>();
            // Closing the effect advances the state machine, just as a finished API call does.
            m_powerupEffects.onClose.AddListener(() =>
            {
                m_fsm.SendEvent("NEXT");
            });
            m_powerupEffects.Init();
        }


        #endregion

        IEnumerator ExecuteAPI(IEnumerator callAPI, Action action)
        {
            // The action runs only after the wrapped request enumerator has finished.
            yield return callAPI;
            action();
        }

        void PlayGainExpEffect()
        {
            var cardCompositeTables = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData) as CardCompositeTablesMasterDataList;

            var master = cardCompositeTables.GetNextLevelTable(m_model.userCardData);
            // The EXP absorption effect starts at the origin and uses the popup's GetExp amount.
            Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.EXP, Vector3.zero, m_powerupPopup.GetExp);
        }

        /// <summary>
        /// 状態でセットアップ
        /// </summary>
        public void Setup(UserCardData card, eType type)
        {
            m_model = new ExchangeMaterialModel(card);

            // NONE sends no event and leaves the machine where it is, but the model is still
            // replaced.
            switch (type)
            {
                case eType.POWERUP_SOUL: m_fsm.SendEvent("SoulPowerUp");    break;
                case eType.POWERUP_ETHER: m_fsm.SendEvent("EtherPowerUp");  break;
            }
        }
    }
}
