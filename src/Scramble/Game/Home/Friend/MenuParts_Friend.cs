/*
 * One recycled row of the friend list. Setup stores a FriendData and writes its name, icon, guild
 * name, guild emblem and arena points into the row's widgets. SetMenuBtnCallback replaces the menu
 * button's listeners with one that passes the row's data and world position to the caller,
 * followed by the decide sound.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

namespace Scramble.Game.Home.Friend
{
    public class MenuParts_Friend : CommonLib.UI.UGUILibrary.InfinityBaseItem {
        #region SerializeFields

        [SerializeField]
        private UserIcon m_userIcon;
        [SerializeField]
        private UnityEngine.UI.Text m_nameText;
        [SerializeField]
        private ScrambleImage m_guildIconImage;
        [SerializeField]
        private UnityEngine.UI.Text m_guildText;
        [SerializeField]
        private UnityEngine.UI.Text m_rateText;
        [SerializeField]
        private Button m_menuBtn;

        #endregion SerializeFields

        #region Private Fields

        /// <summary>
        /// Read when the menu button is clicked, not when the listener is added, so a recycled row
        /// reports whichever friend its latest Setup stored.
        /// </summary>
        private FriendData m_data;

        #endregion Private Fields

        #region Public Methods

        public void Setup(FriendData data) {
            m_data = data;

            SetPlayer();
            SetGuild();
            SetRate();
        }

        public void SetMenuBtnCallback(System.Action<FriendData, Vector3> onClickCB) {
            // Clearing first keeps repeated reloads of the same row from stacking callbacks and
            // sounds.
            m_menuBtn.onClick.RemoveAllListeners();
            m_menuBtn.onClick.AddListener(() => {
                onClickCB(m_data, transform.position);
            });
            // The sound resource is looked up once here and reused for every click.
            var sound = Scramble.Game.Sound.SoundNameList.GetResource(Scramble.Game.Sound.SoundNameList.SE.DECIDE);
            m_menuBtn.onClick.AddListener(()=>{
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(sound);
            });
        }

        #endregion Public Methods

        #region Private Methods

        private void SetPlayer() {
            m_nameText.text = m_data.name;
            m_userIcon.Setup(m_data.icon_id);
        }

        private void SetGuild() {
            m_guildText.text = m_data.guild_name;
            m_guildIconImage.SetSprite(ListItemGuildIconSelect.GetGuildIcon_Sprite(m_data.guild_emblem_id));
        }

        private void SetRate() {
            m_rateText.text = m_data.arena_point.ToString();
        }

        #endregion Private Methods
    }
}
