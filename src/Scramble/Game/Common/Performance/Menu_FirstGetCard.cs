/*
 * Fills the first-acquisition screen for a card. It reads the card master, binds the
 * already-loading card view under its anchor, and writes name, flavour text and three parameter
 * rows. After a short delay it plays a sound chosen by rarity. The close button plays the cancel
 * sound, destroys this object and the card-loading object, then calls the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.Game.Common.Performance
{
    /// <summary>
    /// カードの初獲得演出用のメニューパーツ
    /// </summary>
    public class Menu_FirstGetCard : MonoBehaviour
    {
        [SerializeField]
        private Transform m_cardAnchor;     // カードのアンカー

        [SerializeField]
        private Text m_nameText;            // 名前テキスト

        [SerializeField]
        private Text m_flavorText;          // フレーバーテキスト

        /// <summary>
        /// Must hold at least three entries, as SetParameter writes indices 0 to 2.
        /// </summary>
        [SerializeField]
        private List<Text> m_paramaterNames;    //  パラメータ名テキスト（3つ配置）

        /// <summary>
        /// Same three-entry requirement as the name list, index by index.
        /// </summary>
        [SerializeField]
        private List<Text> m_parameterValues;   // パラメータの値テキスト（3つAlways）

        [SerializeField]
        private Button m_closeBtn;              // クローズボタン


        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="cardID">カードID</param>
        /// <param name="waitCard">カード読み込みを開始しているパーツ</param>
        /// <param name="closeCB"></param>
        public void Setup(int cardID, MenuParts_WaitCardLoading waitCard, System.Action closeCB)
        {
            CardMasterData data = CardMasterData.GetMaster(cardID);
            SetCard(waitCard);
            m_nameText.text = data.name;
            m_flavorText.text = data.sub_description;
            SetParameter(data);
            StartCoroutine(PlaySe(data.rarity));

            // クローズしたときのコールバック
            SoundResource res = SoundNameList.GetResource(SoundNameList.SE.CANCEL);
            // Clearing listeners first leaves exactly one close handler even if Setup is called
            // again on this object.
            m_closeBtn.onClick.RemoveAllListeners();
            m_closeBtn.onClick.AddListener(() =>
            {
                SoundSystem.instance.Play(res);

                // 寿命の異なるオブジェクトなのでそれぞれで消す
                GameObject.DestroyImmediate(gameObject);
                // The card view belongs to waitCard, so it is destroyed separately. The callback
                // runs only after both objects are gone.
                GameObject.DestroyImmediate(waitCard.gameObject);
                closeCB?.Invoke();
                return;
            });


        }

        // カード変更
        private void SetCard(MenuParts_WaitCardLoading waitCard)
        {
            Scramble.Lib.Util.UGUIUtil.BindTransform(m_cardAnchor, waitCard.cardView.gameObject.transform);
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        /// <param name="data">カードのマスター</param>
        private void SetParameter(CardMasterData data)
        {
            // カードのパラメータ設定（１：攻撃力、２：防御力、３：体力）
            UnitCardParameterData p1 =
                UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(data.id, 1);
            UnitCardParameterData p2 =
                UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(data.id, 2);
            UnitCardParameterData p3 =
                UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(data.id, 3);


            // A missing parameter row leaves both its texts empty rather than hiding them.
            m_paramaterNames[0].text = (p1 == null ? string.Empty : p1.title);
            m_parameterValues[0].text = (p1 == null ? string.Empty : p1.GetParameter(1, 25));

            m_paramaterNames[1].text = (p2 == null ? string.Empty : p2.title);
            m_parameterValues[1].text = (p2 == null ? string.Empty : p2.GetParameter(1, 25));

            m_paramaterNames[2].text = (p3 == null ? string.Empty : p3.title);
            m_parameterValues[2].text = (p3 == null ? string.Empty : p3.GetParameter(1, 25));
        }

        // 演出中の効果音
        private IEnumerator PlaySe(int rarity)
        {
            // The sound starts 0.2 s after Setup rather than together with the screen.
            yield return new WaitForSeconds(0.2f);

            SoundResource res = null;
            // The rarity int is cast to the enum. Any value other than the four listed falls to
            // default and leaves res null.
            switch ((CardMasterData.eRarity)rarity)
            {
                default:
                    break;
                case CardMasterData.eRarity.NORMAL:
                    res = SoundNameList.GetResource(SoundNameList.SE.GACHA_N_CARD);
                    break;
                case CardMasterData.eRarity.RARE:
                    res = SoundNameList.GetResource(SoundNameList.SE.GACHA_R_CARD);
                    break;
                case CardMasterData.eRarity.SUPERRARE:
                    res = SoundNameList.GetResource(SoundNameList.SE.GACHA_SR_CARD);
                    break;
                case CardMasterData.eRarity.ULTIMATERARE:
                    res = SoundNameList.GetResource(SoundNameList.SE.GACHA_UR_CARD);
                    break;
            }
            SoundSystem.instance.Play(res);

        }
    }
}
