/*
 * Sets up one content banner on the event page. The normal and the darkened image get the same
 * sprite, and the label and button state follow where the current time falls against the content's
 * start and finish times.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using System;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;

namespace Scramble.Game.Event
{
    public class EventMainPageBanner : MonoBehaviour
    {
        [SerializeField]
        private ScrambleImage m_bannerImage;

        [SerializeField]
        private ScrambleImage m_bannerBlackImage;

        [SerializeField]
        private MenuParts_ButtonSwitch m_bannerButton;

        [SerializeField]
        private Text m_openingTimeText;

        public void Setup(EventPageData.ContentData data, Action<int, EventPageData.eContentType> onClickCB)
        {
            var path = "singleassets/" + data.image_path;
            Sprite image = AssetManager.Instance.GetAsset(path, typeof(Sprite)) as Sprite;
            this.m_bannerImage.SetSprite(image);
            this.m_bannerBlackImage.SetSprite(image);

            string startTimeString = RealTimeManager.LeftTimeString((ulong)data.started_at, false);
            var startTimeSpan = RealTimeManager.LeftTimeSpan((ulong)data.started_at);

            string finishTimeString = RealTimeManager.LeftTimeString((ulong)data.finished_at, false);
            var finishTimeSpan = RealTimeManager.LeftTimeSpan((ulong)data.finished_at);

            // A positive span means that time is still ahead. A future start shows the time until
            // opening and leaves the button without a listener. A passed start with a future
            // finish shows the time until the end and makes the button pass back the content's
            // master id and type. When both have passed, the button is switched off.
            if (0 < startTimeSpan.TotalSeconds)
            {
                this.m_openingTimeText.text = "開催まで" + startTimeString;
            }
            else if(0 < finishTimeSpan.TotalSeconds)
            {
                this.m_openingTimeText.text = "終了まで" + finishTimeString;

                this.m_bannerButton.SetOnListener(() => onClickCB(data.master_id, data.event_page_type_enum));
            }
            else
            {
                this.m_bannerButton.SwitchButton(false);
            }
        }
    }
}
