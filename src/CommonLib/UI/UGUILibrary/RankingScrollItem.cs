/*
 * Renders one row of the individual ranking list, showing rank, name, points, medal and frame,
 * lord image and title plate, plus a highlight that blinks when the row is the logged-in user.
 * Awake starts an endless fade loop on the highlight. Init fills the row from a
 * RankingIndividualData entry, compares its user ID with the first UserData in ServerDataPool, and
 * routes both the title plate and the profile button to one tap handler. That handler opens the
 * player's own profile, or another user's information dialog after a server fetch, and
 * m_isOpenDetail blocks repeat taps while this runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using System;
using Norberex.BaseSystem.AB;
using DG.Tweening;

namespace CommonLib.UI.UGUILibrary
{
    public class RankingScrollItem : InfinityBaseItem
    {
        protected enum FrameType
        {
            Gold = 1,
            Silver,
            Bronze,
            HigherOrder,
            Default
        }

        [SerializeField]
        protected Text m_rankingText;
        [SerializeField]
        protected Text m_userName;
        [SerializeField]
        protected Text m_pointText;
        [SerializeField]
        protected Image m_medalIcon;
        [SerializeField]
        protected Sprite[] m_medalconList;
        [SerializeField]
        protected ScrambleImage m_lineImage;
        [SerializeField]
        protected Image m_frameImage;
        [SerializeField]
        protected Sprite[] m_frameSpriteList;
        [SerializeField]
        protected Button m_userProfileButton;
        [SerializeField]
        private ScrambleImage m_lordImage;
        [SerializeField]
        private UserIcon m_userIcon;
        [SerializeField]
        protected Image m_lightImage;
        [SerializeField]
        private UserTitlePlate m_userTitle;
        [SerializeField]
        protected float m_lightBlinkingTime = 2f;

        /// <summary>
        /// Set by CheckPlayer when the row's ID equals the logged-in user's, and it decides both
        /// the highlight and which profile a tap opens.
        /// </summary>
        protected bool m_isPlayer;
        public bool IsPlayer { get { return m_isPlayer; } }

        /// <summary>
        /// Re-entry guard for taps: set on tap and cleared only once the profile is shown or the
        /// fetch coroutine ends, so taps made during loading are ignored.
        /// </summary>
        protected bool m_isOpenDetail;

        void Awake()
        {
            // The two fade methods start each other from OnComplete, so the highlight alpha fades
            // to 0 and back to 1 repeatedly, each leg taking m_lightBlinkingTime seconds (2s by
            // default, a 4s cycle).
            this.SetTweenOffAlpha();
        }

        private void SetTweenOffAlpha()
        {
            m_lightImage.DOFade(0, m_lightBlinkingTime).SetEase(Ease.Linear).OnComplete(SetTweenOnAlpha);
        }

        private void SetTweenOnAlpha()
        {
            m_lightImage.DOFade(1, m_lightBlinkingTime).SetEase(Ease.Linear).OnComplete(SetTweenOffAlpha);
        }

        public void Init(RankingIndividualData data, int sizeheight)
        {
            m_rankingText.text = data.rank.ToString();
            SetMedalIcon(data.rank);
            m_userName.text = data.user_name;
            m_pointText.text = data.rank_point.ToString();

            {
                IconMasterData iconMaster = IconMasterData.GetMaster(data.icon_id);
                if (iconMaster != null)
                {
                    // Prefers the guild-chat image, and when GetAsset returns null it falls back
                    // to image_name with "icon_player_" swapped for "guild_imitation_". With no
                    // master row the lord sprite keeps its previous value.
                    Sprite sprite = AssetManager.Instance.GetAsset("singleassets/" + iconMaster.guild_chat_image_name, typeof(Sprite)) as Sprite;
                    if (sprite == null) { sprite = AssetManager.Instance.GetAsset("singleassets/" + iconMaster.image_name.Replace("icon_player_", "guild_imitation_"), typeof(Sprite)) as Sprite; }

                    m_lordImage.sprite = sprite;
                }
            }

            m_userTitle.SetTitle(data.title_id);
            // The ID passed to this callback is ignored, so the title plate opens the same profile
            // as the profile button.
            m_userTitle.SetButtonCallBack((int id) =>
            {
                OnTapButton(data);
            });

            this.CheckPlayer(data.user_id);

            //ハイライト表示
            m_lightImage.gameObject.SetActive(this.m_isPlayer);

            //プロフィールボタン

            m_userProfileButton.onClick.RemoveAllListeners();
            // Listeners are cleared first because Init can run again on the same row, and without
            // this one tap would also open profiles for earlier entries.
            m_userProfileButton.onClick.AddListener(() =>
            {
                OnTapButton(data);
            });

            itemHeight = sizeheight;
        }

        protected virtual void SetMedalIcon(int rank)
        {
            // Ranks 1–3 use medal and frame index rank-1 (rank 2 → index 1) and hide the line.
            // Ranks 4–10 share index 3, with the line object active but its image disabled. Rank
            // 11 and up hide the medal, show the line and use frame index 4, so the frame array
            // needs five sprites and the medal array four.
            if (rank <= 3)
            {
                m_medalIcon.gameObject.SetActive(true);
                m_lineImage.gameObject.SetActive(false);
                m_lineImage.enabled = false;
                m_medalIcon.sprite = m_medalconList[rank - 1];
                m_frameImage.sprite = m_frameSpriteList[rank - 1];
            }
            else if (rank > 3 && rank <= 10)
            {
                m_medalIcon.gameObject.SetActive(true);
                m_lineImage.gameObject.SetActive(true);
                m_lineImage.enabled = false;
                m_medalIcon.sprite = m_medalconList[3];
                m_frameImage.sprite = m_frameSpriteList[3];
            }
            else
            {
                m_medalIcon.gameObject.SetActive(false);
                m_lineImage.gameObject.SetActive(true);
                m_lineImage.enabled = true;
                m_frameImage.sprite = m_frameSpriteList[4];
            }
        }

        private void OnTapButton(RankingIndividualData data)
        {
            if (this.m_isOpenDetail)
            {
                return;
            }
            this.m_isOpenDetail = true;

            // The player's own profile opens at once, so the guard is released here and not in a
            // coroutine.
            if (this.m_isPlayer)
            {
                RootUIManager.Instance.ShowMyPlayerProfile();
                this.m_isOpenDetail = false;
            }
            else
            {
                StartCoroutine(LoadOtherData(data.user_id));
            }
        }

        private IEnumerator LoadOtherData(int user_id)
        {
            Menu_NowLoading.Instance.Setup_Connecting();
            yield return new WaitForSeconds(0.1f);
            yield return Apis.Api_Users_GetUser(user_id);
            Menu_NowLoading.Instance.Deactive(true);
            // The fetched user is read as the first entry of the GuildMemberViewUserData pool, so
            // this relies on Api_Users_GetUser having stored its result there.
            GuildMemberViewData otherData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildMemberViewUserData).GetAtIdx(0) as GuildMemberViewData;
            ScrambleDialogUtil.ShowDialog_GuildMemberInformation(otherData);
            this.m_isOpenDetail = false;
        }


        public void CheckPlayer(int id)
        {
            // The first UserData entry in the pool is taken as the logged-in user.
            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            if (userData.id == id)
            {
                this.m_isPlayer = true;
            }
            else
            {
                this.m_isPlayer = false;
            }
        }
        public override void Reload(InfinityScrollView infinity, int _index)
        {
            base.Reload(infinity, _index);
        }

        public override void SelfReload()
        {
            base.SelfReload();
        }
    }
}
