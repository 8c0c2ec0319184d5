/*
 * Represents the content of one tab: it shows or hides its own GameObject based on whether its
 * bound TabViewItem is the active tab. The other virtual methods are empty hooks for subclasses.
 * DynamicTabView calls OnTabChanged on every panel after the active index changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    public class TabPanel : MonoBehaviour
    {
        public TabViewItem tabItemView;

        /// <summary>
        /// Called on all panels, not only the newly active one; IsActive already reflects the new
        /// tab here.
        /// </summary>
        public virtual void OnTabChanged()
        {

        }

        public virtual void Init(TabViewItem pTabView)
        {
            tabItemView = pTabView;

            InitView();
        }

        public virtual void InitView()
        {
            if (tabItemView != null)
            {
                SetActive(tabItemView.IsActive);
            }
        }

        /// <summary>
        /// Acts the same as InitView: it hides the panel whenever its tab is not active.
        /// </summary>
        public virtual void UpdateView()
        {
            if (tabItemView != null)
            {
                SetActive(tabItemView.IsActive);
            }
        }

        public virtual void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public virtual void OnHiddenComplete()
        {

        }

        public virtual void OnShowComplete()
        {

        }

        public virtual void OnHiddenStart()
        {

        }

        public virtual void OnShowStart()
        {

        }

        public virtual void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
