/*
 * Shows one tab button and draws it as active or inactive based on the TabViewItem it is bound to.
 * Init binds the item and hooks the click so it reports that item back to the tab view. The active
 * look uses a sprite swap when both sprites are set, otherwise a white or grey tint, plus an
 * optional toggle of two child groups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonLib.UI.UGUILibrary
{
    public class TabButton : MonoBehaviour
    {
        public Button button;
        public Text tabName;

        public GameObject tabGroup_Actvie;
        public GameObject tabGroup_InActvie;

        public Sprite btnImage_Actvie;
        public Sprite btnImage_InActvie;

        public TabViewItem tabItemView;

        public virtual void Init(TabViewItem pTabView, System.Action<TabViewItem> OnClickTabButton)
        {
            tabItemView = pTabView;

            // The lambda reads the tabItemView field when clicked, so the handler receives
            // whatever item is bound at that moment.
            button.onClick.AddListener(()=> OnClickTabButton(tabItemView));
            UpdateView();
        }

        public virtual void UpdateView()
        {
            if (tabItemView != null)
            {
                if (tabName != null)
                {
                    if (string.IsNullOrEmpty(tabItemView.tabName))
                    {
                        // An empty tabName falls back to the zero-based index, e.g. "0".
                        tabName.text = (string.Empty + tabItemView.tabIndex);
                    }
                    else
                    {
                        tabName.text = tabItemView.tabName;
                    }
                }

                SetActive(tabItemView.IsActive);
            }
        }

        public virtual void SetActive(bool isActive)
        {
            if (btnImage_Actvie != null && btnImage_InActvie != null)
            {
                // Needs the button's target graphic to have an Image for the sprite swap.
                Image image = button.targetGraphic.GetComponent<Image>();
                image.sprite = isActive? btnImage_Actvie : btnImage_InActvie;
            }
            else
            {
                button.targetGraphic.color = isActive ? Color.white : Color.grey;
            }

            // Both groups must be assigned; with only one set, neither is toggled.
            if (tabGroup_Actvie != null && tabGroup_InActvie != null)
            {
                tabGroup_Actvie.SetActive(isActive);
                tabGroup_InActvie.SetActive(!isActive);
            }
        }

        public virtual void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
