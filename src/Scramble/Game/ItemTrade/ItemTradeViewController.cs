/*
 * Runs a two-tab exchange shop popup, with normal and event shops; each tab's container shares one
 * scroll, banner and item view. Setup is a coroutine: it activates the object, assigns a UI
 * camera, splits the data by shop type, plays the open animation, then wires the buttons. The tab,
 * banner and item indices are positions in display order. Choosing an item runs checks and opens a
 * confirm dialog, whose action runs OnTradeAction: buy, refresh, then reward feedback. The back
 * button closes an open banner first and the popup otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Common.Performance;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.ItemTrade
{
    public class ItemTradeViewController : MonoBehaviour
    {
        [SerializeField]
        private ItemTradeContantsScrollView m_scrollObject;
        [SerializeField]
        private ItemTradeBannerView m_bannerObject;
        [SerializeField]
        private ItemTradeContantsView m_tradeItemObject;
        [SerializeField]
        private Button m_helpButton;
        [SerializeField]
        private Button m_backButton;
        [SerializeField]
        private ItemTradeTabView[] m_tabObjects;
        [SerializeField]
        private Image m_bg;
        [SerializeField]
        private Sprite[] m_bgImages;
        [SerializeField]
        private CommonLib.UI.UGUILibrary.PopupAnim m_popupAnime;
        [SerializeField]
        private GameObject m_parentObj;
        [SerializeField]
        private Canvas m_canvas;

        /// <summary>
        /// The two containers are made on the first Setup call; a later call sets them up again.
        /// </summary>
        private List<ItemTradeTabContantsContainer> m_tabList = new List<ItemTradeTabContantsContainer>(2);

        public int currentTabIndex { get; private set; }

        public int currentBannerIndex { get; private set; }

        public int currentTradeItemIndex { get; private set; }

        /// <summary>
        /// Set to true only after the close animation has finished and the object is deactivated.
        /// </summary>
        public bool isColsed { get; private set; }

        /// <summary>
        /// Built in Setup and handed to the confirm dialog; it starts OnTradeAction as a coroutine
        /// on this component.
        /// </summary>
        private Action<int, RewardMasterData.eRewardType, string> m_tradeAction;

        private ShopExchangeData[] m_dataModel;

        /// <summary>
        /// Turns the 0-based tab index into the shop_type value used to filter m_dataModel: tab 0
        /// filters shop_type 1, tab 1 filters shop_type 2.
        /// </summary>
        private int shopIndex { get { return currentTabIndex + 1; } }

        private eState m_state;

        private Action m_closeCallBack;
        private Action m_startCloseCallBack;

        public IEnumerator Setup(ShopExchangeData[] model, Action closeCallBack, eTabType tabType = eTabType.Normal, Action startCloseCallBack = null)
        {
            isColsed = false;

            this.gameObject.SetActive(true);

            yield return null;

            // キャンバスにカメラが入っていなければ入れてあげる
            if (m_canvas.worldCamera == null)
            {
                // Takes the first enabled camera named "UICamera" that is not tagged MainCamera;
                // if there is none, worldCamera stays null.
                var camera = System.Array.FindAll(Camera.allCameras, x => { return x.tag != "MainCamera"; })
                        .FirstOrDefault(x => x.name == "UICamera");
                m_canvas.worldCamera = camera;
            }

            m_dataModel = model;

            // The two containers are only added when missing, so later calls reuse them.
            for(int i = m_tabList.Count; i < 2; ++i)
            {
                m_tabList.Add(new ItemTradeTabContantsContainer());
            }

            var normalData = model.Where(x => x.shop_type_enum == eShopType.Normal).ToArray();
            // The index passed in must match the container's position in m_tabList, because
            // OnChangeTab and the index-based lookups use the same number.
            m_tabList[0].Setup
            (
                    normalData,
                    0,
                    m_parentObj,
                    m_tabObjects[0],
                    m_scrollObject,
                    m_bannerObject,
                    m_tradeItemObject,
                    OnChangeTab,
                    OpenTradeItem,
                    OpenBannerItem
            );

            yield return null;

            var eventData = model.Where(x => x.shop_type_enum == eShopType.Event).ToArray();
            m_tabList[1].Setup
            (
                    eventData,
                    1,
                    m_parentObj,
                    m_tabObjects[1],
                    m_scrollObject,
                    m_bannerObject,
                    m_tradeItemObject,
                    OnChangeTab,
                    OpenTradeItem,
                    OpenBannerItem
            );

            yield return null;

            // Scrolling stays off until the open animation's callback sets isOpen.
            foreach(var obj in m_tabList) { obj.ScrollEnable(false); }

            bool isOpen = false;
            m_popupAnime.Open(() =>
            {
                isOpen = true;
            });

            while(isOpen == false)
            {
                yield return null;
            }

            foreach (var obj in m_tabList) { obj.ScrollEnable(true); }

            if(tabType == eTabType.Event)
            {
                // The enum value is used directly as the tab index, so Event must equal the event
                // container's position.
                OnChangeTab((int)tabType);
            }

            m_tradeAction = (masterId, itemType, itemName) =>
            {
                StartCoroutine(OnTradeAction(masterId, itemType, itemName));
            };

            // Clearing the listeners first keeps a repeated Setup from adding a second handler to
            // the button.
            m_backButton.onClick.RemoveAllListeners();
            m_backButton.onClick.AddListener(() =>
            {
                // m_state is read when the button is clicked, not when the listener is added.
                OnClickBackButton(m_state);
            });

            m_helpButton.onClick.RemoveAllListeners();
            m_helpButton.onClick.AddListener(() =>
            {
                ScrambleDialogUtil.ShowDialog_ItemTradeHelp();
            });

            // The callbacks are stored only at the end, after the popup has opened.
            m_closeCallBack = closeCallBack;
            m_startCloseCallBack = startCloseCallBack;
        }

        public IEnumerator OnTradeAction(int masterId, RewardMasterData.eRewardType rewardType, string itemName)
        {
            Menu_NowLoading.Instance.Setup_NowLoading();
            
            yield return null;

            // The indices are positions by order, as UpdateView and the rows read them.
            var item = ShopExchangeData.GetShopExchangeDataForOrder(m_dataModel.Where(x => x.shop_type == shopIndex).ToArray(), currentBannerIndex)
                    .GetProductDataForOrder(currentTradeItemIndex);

            bool isSuccess = true;

            // The purchase quantity is always 1. An error callback clears isSuccess, but the view
            // is refreshed from GetDataAll either way.
            yield return Apis.Api_BuyExchangeShopItem(item.id, 1, () =>
            {
                isSuccess = false;
            });

            var dataModel = ShopExchangeData.GetDataAll();
            UpdateView(dataModel);

            yield return null;

            // The loading overlay is hidden before any reward feedback plays.
            Menu_NowLoading.Instance.Deactive(true);
            if (isSuccess)
            {
                // 初取得スキンならば
                if(rewardType == RewardMasterData.eRewardType.Skin)
                {
                    // A skin reward waits until the first-get performance reports that it has
                    // closed.
                    yield return FirstGetSkinFlow(masterId);
                }
                else if(rewardType == RewardMasterData.eRewardType.BuyGold)
                {
                    AlertMessage.Instance.PlayAlert(itemName + "\nを獲得しました");

                    // Gold waits 0.8 seconds after the alert before the header absorbs
                    // item.quantity.
                    yield return new WaitForSeconds(0.8f);
                    Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.GOLD,Vector2.zero, item.quantity);
                }
                else
                {
                    AlertMessage.Instance.PlayAlert(itemName + "\nを獲得しました");
                }
            }
        }

        /// <summary>
        /// Runs the checks in order: already owned, sold out, at the stack limit, then short of
        /// currency. The first check that fails shows its alert and stops; only an item that passes
        /// all four opens the confirm dialog.
        /// </summary>
        private void OpenTradeItem(int index)
        {
            // 現在の情報から必要なアイテム名を取ってくる
            currentTradeItemIndex = index;

            var model = ShopExchangeData.GetShopExchangeDataForOrder(m_dataModel.Where(x => x.shop_type == shopIndex).ToArray(), currentBannerIndex);
            var itemMaster = ItemMasterData.GetMaster(model.currency_item_id);

            var item = model.GetProductDataForOrder(currentTradeItemIndex);

            if(item.IsUserOwnedItem())
            {
                AlertMessage.Instance.PlayAlert("すでに獲得済みです");
                return;
            }

            if (item.IsSoldOutItem())
            {
                AlertMessage.Instance.PlayAlert("すでに交換済みです");
                return;
            }

            if(item.IsUserStackMax())
            {
                AlertMessage.Instance.PlayAlert("所持上限に達しているため交換できません");
                return;
            }

            // With 30 of the currency and a need of 50, 30 < 50 shows the shortage alert with the
            // currency item's name.
            if (model.currency_item_count < item.need_point)
            {
                AlertMessage.Instance.PlayAlert(itemMaster.name + "が不足しているため交換できません");
                return;
            }

            ScrambleDialogUtil.ShowDialog_ItemTradeConfirm(
                item.type_enum,
                item.master_id,
                item.quantity,
                item.need_point,
                itemMaster.name,
                item.GetTradeNum(),
                m_tradeAction
            );
        }

        private void OpenBannerItem(int index)
        {
            currentBannerIndex = index;
            m_tabList[currentTabIndex].OpenContants(index);
            // OpenBanner makes the next back press close this banner rather than the popup.
            m_state = eState.OpenBanner;
        }

        private void CloseBannerItem()
        {
            m_tabList[currentTabIndex].CloseContants(currentBannerIndex);
            m_state = eState.Top;
        }

        private void OnChangeTab(int index)
        {
            currentTabIndex = index;
            m_state = eState.Top;

            for (int i = 0; i < m_tabList.Count; ++i)
            {
                if (index == i)
                {
                    // Both containers get the banner index from before the switch; it is reset to
                    // 0 only after the loop. m_bgImages needs one sprite per tab index.
                    m_tabList[i].SetActive(true, currentBannerIndex);
                    m_bg.sprite = m_bgImages[index];
                }
                else
                {
                    m_tabList[i].SetActive(false, currentBannerIndex);
                }
            }

            currentBannerIndex = 0;
            currentTradeItemIndex = 0;
        }

        /// <summary>
        /// Refreshes only the current tab, at the current banner and item positions, using the
        /// newly given data.
        /// </summary>
        public void UpdateView(ShopExchangeData[] model)
        {
            m_dataModel = model;

            var target = ShopExchangeData.GetShopExchangeDataForOrder(model.Where(x => x.shop_type == shopIndex).ToArray(), currentBannerIndex);

            var product = target.GetProductDataForOrder(currentTradeItemIndex);

            m_tabList[currentTabIndex].UpdateView(
                    currentBannerIndex,
                    currentTradeItemIndex,
                    product.GetTradeNum(),
                    target.finished_at,
                    false,
                    target.currency_item_count
            );
        }

        private void OnClickBackButton(eState state)
        {
            // At the top level, the start callback runs at once; the close callback runs only
            // after the close animation has finished.
            if (this.m_state == eState.Top)
            {
                if(m_startCloseCallBack != null)
                {
                    m_startCloseCallBack();
                }

                m_popupAnime.Close(() =>
                 {
                     this.isColsed = true;
                     this.gameObject.SetActive(false);

                     if (m_closeCallBack != null)
                     {
                         m_closeCallBack();
                     }
                 });
            }
            else if (m_state == eState.OpenBanner)
            {
                CloseBannerItem();
            }
        }

        /// <summary>
        /// Yields frame by frame until the first-get skin performance calls back.
        /// </summary>
        private IEnumerator FirstGetSkinFlow(int skinMasterId)
        {
            bool isClose = false;
            Common.Performance.Menu_CommonPerformance.Instance.Setup_FirstGetSkin(skinMasterId, () =>
            {
                isClose = true;
            });
            while (!isClose)
            {
                yield return null;
            }
        }
    }
}
