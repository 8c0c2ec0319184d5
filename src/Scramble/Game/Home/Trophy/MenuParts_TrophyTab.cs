/*
 * Manages the category tabs of the trophy screen. Each tab shows a badge with the number of
 * cleared trophies in its category and highlights when it is the current category. Setup registers
 * click handlers and then calls Initialize. Initialize resets each tab, counts badges from the
 * server data pool and selects the current category. Every selection is recorded in openCategory.
 */
namespace Scramble.Game.Home.Trophy
{
    using Scramble.Game.Master;
    using Scramble.Lib.Api;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuParts_TrophyTab : MonoBehaviour
    {
        [SerializeField]
        private Tab[] m_tab;

        /// <summary>
        /// Categories selected so far, stored as ints with no duplicates.
        /// </summary>
        public List<int> openCategory { get; private set; }

        public Scramble.Game.Master.TrophyMasterData.eCategoryType nowCategory { get; private set; }

        public void Initialize()
        {
            for (int i = 0; i < this.m_tab.Length; i++)
            {
                this.m_tab[i].Initialize();
            }
            this.SetActiveBadge();
            this.SetTab(this.nowCategory);
        }

        private void SetActiveBadge()
        {
            ServerDataPool instance = ServerDataPool.Instance;
            TrophyUserList list = instance.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;
            for (int i = 0; i < this.m_tab.Length; i++)
            {
                // Counts the cleared trophies in this tab's category. A null result leaves the
                // count at zero, which hides the badge.
                TrophyUserData[] datas = list.SearchAll("categoryType", this.m_tab[i].category) as TrophyUserData[];
                int no = 0;
                if (datas != null)
                {
                    for (int j = 0; j < datas.Length; j++)
                    {
                        if (datas[j].isClear)
                        {
                            no++;
                        }
                    }
                }
                this.m_tab[i].SetActiveBadge(no);
            }
        }

        private void SetActiveTab()
        {
            for (int i = 0; i < this.m_tab.Length; i++)
            {
                this.m_tab[i].SetActiveTab(this.m_tab[i].category == this.nowCategory);
            }
        }

        public void Setup(Scramble.Game.Master.TrophyMasterData.eCategoryType firstCategory, Action<Scramble.Game.Master.TrophyMasterData.eCategoryType> onClickTabCB)
        {
            // Must be created before Initialize, because Initialize calls SetTab, which adds to
            // this list.
            this.openCategory = new List<int>();
            for (int i = 0; i < this.m_tab.Length; i++)
            {
                // A copy taken for each iteration, so every tab's delegate keeps its own category
                // instead of sharing one variable.
                Scramble.Game.Master.TrophyMasterData.eCategoryType category = this.m_tab[i].category;
                this.m_tab[i].SetTabCallback(delegate {
                    this.SetTab(category);
                    onClickTabCB(category);
                });
            }
            // Set before Initialize, whose SetTab call then records firstCategory as opened and
            // highlights its tab.
            this.nowCategory = firstCategory;
            this.Initialize();
        }

        private void SetTab(Scramble.Game.Master.TrophyMasterData.eCategoryType category)
        {
            if (!this.openCategory.Contains((int) category))
            {
                this.openCategory.Add((int) category);
            }
            this.nowCategory = category;
            this.SetActiveTab();
        }

        [Serializable]
        private class Tab
        {
            [SerializeField]
            private GameObject m_tab;
            [SerializeField]
            private Button m_tabBtn;
            [SerializeField]
            private GameObject m_activeObj;
            [SerializeField]
            private GameObject m_badgeObj;
            [SerializeField]
            private Text m_noText;
            [SerializeField]
            private Scramble.Game.Master.TrophyMasterData.eCategoryType m_category;

            public void Initialize()
            {
                this.m_activeObj.SetActive(false);
                this.m_badgeObj.SetActive(false);
                this.m_noText.text = 0.ToString();
            }

            public void SetActiveBadge(int no)
            {
                // Counts above 99 display as "99", for example 150. A zero count hides the badge
                // again.
                this.m_noText.text = Mathf.Clamp(no, 0, 99).ToString();
                this.m_badgeObj.SetActive(true);
                if (no == 0)
                {
                    this.m_badgeObj.SetActive(false);
                }
            }

            public void SetActiveTab(bool isActive)
            {
                this.m_activeObj.SetActive(isActive);
            }

            public void SetTabCallback(Action onClickTabCB)
            {
                // Adds a listener without removing earlier ones, so each Setup call adds another
                // handler to the tab button.
                this.m_tabBtn.onClick.AddListener(() => onClickTabCB());
            }

            public Scramble.Game.Master.TrophyMasterData.eCategoryType category
            {
                get
                {
                    return this.m_category;
                }
            }
        }
    }
}
