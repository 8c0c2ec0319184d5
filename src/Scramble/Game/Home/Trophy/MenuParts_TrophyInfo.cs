/*
 * Drives the reward-received popup. It builds a title, lays out reward entries in either a small
 * fixed area or a large scrolling one, and wires the close and receive buttons before playing the
 * open animation. Multi-reward results are first merged by GetSummaryData, so repeated rewards
 * appear once with a summed quantity. More than 10 merged entries switches to the scroll layout.
 * Each layout path destroys the previously instantiated entries before creating new ones, and
 * stores a caller callback that Close hands to the popup animation.
 */
namespace Scramble.Game.Home.Trophy
{
    using CommonLib.UI.UGUILibrary;
    using Norberex.BaseSystem.Sound;
    using Scramble.Game.Common;
    using Scramble.Game.Master;
    using Scramble.Game.Sound;
    using Scramble.Lib.Util;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuParts_TrophyInfo : MonoBehaviour
    {
        [SerializeField, Multiline(2)]
        private string m_receiveOneBeforeStr = "報酬を受け取ります\nよろしいですか？";
        [SerializeField, Multiline(2)]
        private string m_receveOneAfterStr = "報酬を受け取りました";
        /// <summary>
        /// {0} is a count of rewards to be received.
        /// </summary>
        [SerializeField, Multiline(2)]
        private string m_receiveAllBeforeStr = "{0}件の報酬を受け取ります\nよろしいですか？";
        /// <summary>
        /// {0} receives the number of received rewards before merging, as passed in by
        /// Setup_AllAfter.
        /// </summary>
        [SerializeField, Multiline(2)]
        private string m_receiveAllAfterStr = "{0}件の報酬を受け取りました";
        [SerializeField, Multiline(2)]
        private string m_notRecieveExistStr = "一部の報酬はギフトBOXに送られました。";
        [SerializeField]
        private PopupAnim m_popupAnim;
        [SerializeField]
        private Button m_closeBtn;
        [SerializeField]
        private Button m_receiveBtn;
        [SerializeField]
        private GameObject m_frameObj;
        [SerializeField]
        private GameObject m_largeObj;
        [SerializeField]
        private GameObject m_smallObj;
        [SerializeField]
        private Transform m_largeAnchor;
        [SerializeField]
        private Transform m_smallAnchor;
        [SerializeField]
        private GameObject m_rewardPrefab;
        [SerializeField]
        private GameObject m_rewardCardPrefab;
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private Text m_detailText;
        private List<GameObject> m_objs;
        /// <summary>
        /// Callback set by the Setup_ methods and handed to the popup animation by Close.
        /// </summary>
        private Action m_callback;

        public void Close()
        {
            this.m_popupAnim.Close(this.m_callback);
        }

        /// <summary>
        /// Merges rewards into one entry per kind, adding quantities into the first matching entry.
        /// Cards and Material entries whose parameter1 is 1 or 2 merge only when type and master_id
        /// both match. Every other entry merges on type alone, including other Material entries.
        /// For example, two non-card entries of the same type with quantities 2 and 3 become one
        /// entry of 5.
        /// </summary>
        private Scramble.Game.Master.TreasureBoxData[] GetSummaryData(Scramble.Game.Master.TreasureBoxData[] datas)
        {
            List<Scramble.Game.Master.TreasureBoxData> list = new List<Scramble.Game.Master.TreasureBoxData>();
            for (int i = 0; i < datas.Length; i++)
            {
                list.Add(datas[i]);
                // Each new entry is compared with the entries already kept, which are those before
                // the last index, which is the entry just added.
                for (int j = 0; j < (list.Count - 1); j++)
                {
                    if (datas[i].type == list[j].type)
                    {
                        if (datas[i].type_enum == RewardMasterData.eRewardType.Card)
                        {
                            if (datas[i].master_id == list[j].master_id)
                            {
                                list[j].quantity += datas[i].quantity;
                                list.Remove(datas[i]);
                            }
                        }
                        else if ((datas[i].type_enum == RewardMasterData.eRewardType.Material) && (datas[i].parameter1 == 1))
                        {
                            if (datas[i].master_id == list[j].master_id)
                            {
                                list[j].quantity += datas[i].quantity;
                                list.Remove(datas[i]);
                            }
                        }
                        else if ((datas[i].type_enum == RewardMasterData.eRewardType.Material) && (datas[i].parameter1 == 2))
                        {
                            if (datas[i].master_id == list[j].master_id)
                            {
                                list[j].quantity += datas[i].quantity;
                                list.Remove(datas[i]);
                            }
                        }
                        else
                        {
                            // Quantity is added onto the kept entry object itself, and the
                            // duplicate is then removed from the list.
                            list[j].quantity += datas[i].quantity;
                            list.Remove(datas[i]);
                        }
                    }
                }
            }
            return list.ToArray();
        }

        private void OpenPopup()
        {
            SoundResource sound = SoundNameList.GetResource(SoundNameList.SE.GIFT_MISSION_RECEIVE);
            // Sound playback is passed to the animation's Open as its callback rather than played
            // immediately.
            this.m_popupAnim.Open(() => SoundSystem.instance.Play(sound, null, 0f));
        }

        private void RemoveObj()
        {
            if (this.m_objs != null)
            {
                for (int i = 0; i < this.m_objs.Count; i++)
                {
                    // Destroys entries at once, so new entries placed on the same anchor do not
                    // sit beside the old ones. m_objs is then nulled, which makes a second call a
                    // no-op.
                    UnityEngine.Object.DestroyImmediate(this.m_objs[i]);
                }
                this.m_objs = null;
            }
        }

        public void SetCloseCallback(Action onCloseCB = null)
        {
            this.m_closeBtn.gameObject.SetActive(true);
            // Clearing first stops listeners from piling up across repeated setups. The caller's
            // handler is added before the button sound.
            this.m_closeBtn.onClick.RemoveAllListeners();
            if (onCloseCB != null)
            {
                this.m_closeBtn.onClick.AddListener(() => onCloseCB());
            }
            SoundResource sound = SoundNameList.GetResource(this.m_closeBtn.GetComponent<ButtonSetSe>().GetSE());
            this.m_closeBtn.onClick.AddListener(() => SoundSystem.instance.Play(sound, null, 0f));
        }

        private void SetItems(Scramble.Game.Master.TreasureBoxData[] datas, Transform anchor)
        {
            if (datas != null)
            {
                this.m_objs = new List<GameObject>();
                for (int i = 0; i < datas.Length; i++)
                {
                    // Entries with a nonzero card_overlap_result.soul use the card prefab, and all
                    // others use the plain reward prefab.
                    GameObject item = (datas[i].card_overlap_result.soul != 0) ? UnityEngine.Object.Instantiate<GameObject>(this.m_rewardCardPrefab) : UnityEngine.Object.Instantiate<GameObject>(this.m_rewardPrefab);
                    item.GetComponent<MenuParts_GiftTrophy_RewardDetailList>().Setup(datas[i]);
                    this.m_objs.Add(item);
                    UGUIUtil.BindTransform(anchor, item.transform);
                }
            }
        }

        public void Setup_AllAfter(Scramble.Game.Master.TreasureBoxData[] datas, int receiveCount, Action callback = null)
        {
            this.m_callback = callback;
            // The title counts the raw datas, so 12 rewards that merge into 4 entries still read
            // as 12.
            string title = string.Format(this.m_receiveAllAfterStr, datas.Length);
            this.SwitchPopup(title, datas);
            // The gift box note is shown only when the counts differ. Otherwise the detail text's
            // active state is left as it was.
            if (datas.Length != receiveCount)
            {
                this.m_detailText.text = this.m_notRecieveExistStr;
                this.m_detailText.gameObject.SetActive(true);
            }
        }

        public void Setup_OneAfter(Scramble.Game.Master.TreasureBoxData data, Action callback = null)
        {
            this.m_callback = callback;
            string title = this.m_receveOneAfterStr;
            this.SetupDefaultPopup(title, new Scramble.Game.Master.TreasureBoxData[] { data }, null, null);
            // Shows the detail text only when the single reward went to the gift box. Its wording
            // is not set here.
            this.m_detailText.gameObject.SetActive(data.is_gift);
        }

        /// <summary>
        /// Small layout: the frame and small area show only when there are rewards, and the large
        /// area is always hidden. The close button always ends with Close, which runs after a
        /// custom close callback when one is given. The receive button stays hidden unless
        /// onReceiveCB is supplied.
        /// </summary>
        private void SetupDefaultPopup(string title, Scramble.Game.Master.TreasureBoxData[] datas = null, Action onCloseCB = null, Action onReceiveCB = null)
        {
            this.RemoveObj();
            this.m_largeObj.SetActive(false);
            this.m_smallObj.SetActive(datas != null);
            this.m_frameObj.SetActive(datas != null);
            this.m_text.text = title;
            if (datas != null)
            {
                this.SetItems(datas, this.m_smallAnchor);
            }
            if (onCloseCB != null)
            {
                // The custom callback runs before Close, so Close, and with it m_callback, comes
                // last.
                this.SetCloseCallback(delegate {
                    onCloseCB();
                    this.Close();
                });
            }
            else
            {
                this.SetCloseCallback(new Action(this.Close));
            }
            // Hidden first, because SetReceiveCallback reactivates the button only when a receive
            // handler exists.
            this.m_receiveBtn.gameObject.SetActive(false);
            if (onReceiveCB != null)
            {
                this.SetReceiveCallback(delegate {
                    onReceiveCB();
                    this.Close();
                });
            }
            this.OpenPopup();
        }

        public void SetReceiveCallback(Action onReceiveCB = null)
        {
            this.m_receiveBtn.gameObject.SetActive(true);
            this.m_receiveBtn.onClick.RemoveAllListeners();
            if (onReceiveCB != null)
            {
                this.m_receiveBtn.onClick.AddListener(() => onReceiveCB());
            }
            SoundResource sound = SoundNameList.GetResource(this.m_receiveBtn.GetComponent<ButtonSetSe>().GetSE());
            this.m_receiveBtn.onClick.AddListener(() => SoundSystem.instance.Play(sound, null, 0f));
        }

        private void SetupScrollPopup(string title, Scramble.Game.Master.TreasureBoxData[] datas)
        {
            this.RemoveObj();
            this.m_frameObj.SetActive(true);
            this.m_largeObj.SetActive(true);
            this.m_smallObj.SetActive(false);
            this.m_text.text = title;
            if (datas != null)
            {
                this.SetItems(datas, this.m_largeAnchor);
            }
            this.m_receiveBtn.gameObject.SetActive(false);
            this.SetCloseCallback(new Action(this.Close));
            this.OpenPopup();
        }

        private void SwitchPopup(string title, Scramble.Game.Master.TreasureBoxData[] datas)
        {
            Scramble.Game.Master.TreasureBoxData[] summaryData = this.GetSummaryData(datas);
            // More than 10 merged entries uses the scroll layout. For example, 11 entries scroll,
            // while 10 use the default layout.
            if (10 < summaryData.Length)
            {
                this.SetupScrollPopup(title, summaryData);
            }
            else
            {
                this.SetupDefaultPopup(title, summaryData, null, null);
            }
        }
    }
}
