/*
 * Heading placed above each group of content banners. Setup writes a fixed label for the content
 * type, and the two set-only properties attach a click action to the detail button and show or
 * hide it.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Event
{
    public class EventMainPageBannerTitle : MonoBehaviour
    {
        [SerializeField]
        private Text m_contentTypeText;

        [SerializeField]
        private MenuParts_ButtonSwitch m_detailButton;


        public Action detailButtonCallback
        {
            // The value is captured in a new lambda, so the callback passed in runs at click time.
            set { this.m_detailButton.SetOnListener(() => value()); }
        }

        public bool isActiveDetailButton
        {
            set { this.m_detailButton.gameObject.SetActive(value); }
        }

        public void Setup(EventPageData.eContentType contentType)
        {
            string typeStr = string.Empty;

            // A content type without a case leaves the label as an empty string.
            switch (contentType)
            {
                case EventPageData.eContentType.EventQuest:
                    typeStr = "イベントクエスト";
                    break;
                case EventPageData.eContentType.EventBattle:
                    typeStr = "イベントバトル";
                    break;
                case EventPageData.eContentType.Coliseum:
                    typeStr = "コロシアム";
                    break;
                case EventPageData.eContentType.GuildEvent:
                    typeStr = "ギルドイベント";
                    break;
                case EventPageData.eContentType.EventGacha:
                    typeStr = "イベントガチャ";
                    break;
            }

            this.m_contentTypeText.text = typeStr;
        }
    }
}
