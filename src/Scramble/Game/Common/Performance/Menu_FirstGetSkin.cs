/*
 * Fills the first-skin-acquisition screen. It writes the card and skin names, records the skin id
 * as newly added and saves that list, and picks a frame sprite by card type. Both card views of
 * the loading object are bound under the anchor. The close button destroys this object and the
 * loading object before calling the callback.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.Game.Common.Performance
{
    /// <summary>
    /// 初スキン演出
    /// </summary>
    public class Menu_FirstGetSkin : MonoBehaviour
    {
        [SerializeField]
        private Transform m_cardAnchor;     // カードのアンカー

        [SerializeField]
        private MenuParts_ButtonSwitch m_closeBtn;  // クローズボタン


        #region カードの枠

        [SerializeField]
        private Image m_cardFlashImage;    // カードの背景の枠

        [SerializeField]
        private Sprite m_servantFlash;         // サーヴァント枠設定用スプライト

        [SerializeField]
        private Sprite m_towerFlash;           // タワー枠設定用スプライト

        [SerializeField]
        private Sprite m_magicFlash;           // マジック枠設定用スプライト

        #endregion 


        [SerializeField]
        private Text m_cardName;
        [SerializeField]
        private Text m_skinName;


        public void Setup(CardMasterData cardMasterData, SkinMasterData skinMasterData, MenuParts_WaitCardLoading waitCard, System.Action closeCB)
        {
            // The handler is registered before the skin is shown, and it runs the callback only
            // after both objects are destroyed.
            m_closeBtn.SetOnListener(() =>
            {
                // 寿命の異なるオブジェクトなのでそれぞれで消す
                GameObject.DestroyImmediate(gameObject);
                GameObject.DestroyImmediate(waitCard.gameObject);
                closeCB?.Invoke();
            });

            SetSkin(cardMasterData, skinMasterData, waitCard);

        }

        // スキンを表示
        private void SetSkin(CardMasterData cardMasterData, SkinMasterData skinMasterData, MenuParts_WaitCardLoading waitCard)
        {
            m_cardName.text = cardMasterData.name;
            m_skinName.text = skinMasterData.name;
            // The skin is recorded and the stored list saved when the screen is set up, not when
            // it is closed.
            UserSkinData.AddNewAddingUserSkinId(skinMasterData.id);
            UserSkinData.SaveStrageAddingSkin();

            // isArtifact is tested before isMagic, so a card with both flags gets the tower frame,
            // and one with neither gets the servant frame.
            if(cardMasterData.isArtifact == true)
            {
                m_cardFlashImage.sprite = m_towerFlash;
            }else if( cardMasterData.isMagic == true)
            {
                m_cardFlashImage.sprite = m_magicFlash;
            }else
            {
                m_cardFlashImage.sprite = m_servantFlash;
            }

            UGUIUtil.BindTransform(m_cardAnchor, waitCard.cardView.gameObject.transform);

            // 別の配置のものがあるのでそこにも追加します。
            UGUIUtil.BindTransform(m_cardAnchor, waitCard.afterCardView.gameObject.transform);
        }
    }
}
