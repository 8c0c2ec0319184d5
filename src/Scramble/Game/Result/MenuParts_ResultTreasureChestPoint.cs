/*
 * Shows the player's arcana points on the result screen as a text, a fill gauge and a recovery
 * countdown, and holds a second button that opens the chest. The parent pushes points and time
 * through SetPoint and SetTime each frame. It assigns the open action through openTreasureBox and
 * calls SetCampaign once to reveal a label for each active campaign type.
 */
using System;
using System.Linq;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Result
{
    /// <summary>
    /// リザルトの宝箱・Arcana枠
    /// </summary>
    public class MenuParts_ResultTreasureChestPoint : MonoBehaviour
    {
        /// <summary>MPテキスト</summary>
        [SerializeField] private Text m_mpText;

        /// <summary>ゲージ</summary>
        [SerializeField] private Image m_gauge;

        /// <summary>回復カウントダウンオブジェクト</summary>
        [SerializeField] private GameObject m_countDownObj;

        /// <summary>回復カウントダウンテキスト</summary>
        [SerializeField] private Text m_countDownText;

        /// <summary>宝箱を開けるボタン</summary>
        [SerializeField] private Button m_treasureBtn;

        /// <summary>キャンペーンテキスト情報</summary>
        [SerializeField] private CampaignText[] m_campaignTextList;

        /// <summary>宝箱を開けるボタン</summary>
        public Button openTreasureBtn
        {
            get { return m_treasureBtn; }
        }

        /// <summary>宝箱を開けるときの処理</summary>
        public Action openTreasureBox
        {
            set
            {
                // Follows the same listener pattern as the chest item: code listeners are cleared,
                // then the action and the button sound are added.
                m_treasureBtn.onClick.RemoveAllListeners();
                m_treasureBtn.onClick.AddListener(() =>
                {
                    value();
                });

                var res = SoundNameList.GetResource(SoundNameList.SE.GENERAL_STRONG);
                m_treasureBtn.onClick.AddListener(() =>
                {
                    SoundSystem.instance.Play(res);
                });
            }
        }

        /// <summary>
        /// MPの管理
        /// </summary>
        /// <param name="nowPoint">現在のMP</param>
        /// <param name="maxPoint">最大MP</param>
        public void SetPoint(int nowPoint, int maxPoint)
        {
            // For example, 7 of 10 shows 7/10 and fills the gauge to 0.7. The countdown object is
            // hidden only when the points equal the maximum exactly.
            m_mpText.text      = nowPoint+"/"+maxPoint;
            m_gauge.fillAmount = nowPoint / (float)maxPoint;
            m_countDownObj.SetActive(nowPoint != maxPoint);
        }

        /// <summary>
        /// 回復カウントダウンの設定
        /// </summary>
        /// <param name="recoveryTime">回復カウントダウン</param>
        public void SetTime(int recoveryTime)
        {
            // For example, 125 seconds splits into 2 minutes and 5 seconds and shows as 02:05.
            int minute = recoveryTime / 60;
            int second = recoveryTime % 60;
            m_countDownText.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }

        /// <summary>
        /// キャンペーン表示
        /// </summary>
        public void SetCampaign(int[] campaignIds)
        {
            // Null or empty ids leave every campaign label as it is.
            if (campaignIds == null || campaignIds.Length == 0)
            {
                return;
            }
            foreach (int campaignId in campaignIds)
            {
               // Ids without campaign data are skipped. For each campaign found, only the first
               // label with a matching type is shown, and no label is hidden here.
               CampaignData campaign = CampaignData.GetWithId(campaignId);
               if (campaign == null)
               {
                   continue;
               }

               CampaignText[] info = m_campaignTextList.Where(item=>item.type==campaign.campaign_type_enum).ToArray();
               if (info != null && 0 < info.Length)
               {
                   info[0].textObj.SetActive(true);
               }
            }
        }

        /// <summary>
        /// Pairs a campaign type with the label object shown for it. The pairs are filled in from
        /// the inspector.
        /// </summary>
        [Serializable]
        private class CampaignText
        {
            [SerializeField] public CampaignData.eCampaignType type;
            [SerializeField] public GameObject textObj;
        }

    }
}
