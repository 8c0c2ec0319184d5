/*
 * Tells the player they lack the currency or material for something and offers a way to get more.
 * Each Open overload fills placeholder tokens in the title, message and held-amount texts, then
 * wires the buy button and the cancel and back listeners. Stone cases route the buy button to
 * OpenStoneShop and leave Init to LoadShopData, which calls it after the shop information request.
 * Gold and daily-exchange cases call Init directly. They queue the gold shop or the Gacha scene in
 * OnCloseCompleteCallback, which is assigned before OnClose is called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.AB;
using System.Collections.Generic;

public class Dialog_NotEnoughStone : CommonLib.UI.UGUILibrary.DialogBase
{
    [SerializeField]
    private Text m_TitleText = null;

    /// <summary>
    /// Material item id compared with the daily exchange data; only a match gives the buy button a
    /// way into the Gacha scene.
    /// </summary>
    [SerializeField]
    private int m_itemGachaMedal = 5100;

    [SerializeField]
    private Button m_cancelButton = null;

    [SerializeField]
    private ObjectBackEventOption m_backKeyOption = null;

    [SerializeField]
    private Button m_buyButton = null;

    [SerializeField]
    private Text m_buyButtonText = null;

    [SerializeField]
    private Text m_messageText = null;

    [SerializeField]
    private Text m_haveMaterialNameText = null;

    [SerializeField]
    private Text m_haveMaterialCountText = null;

    [SerializeField]
    private Image m_materialIcon = null;

    [SerializeField]
    private Sprite[] m_iconList = null;

    [SerializeField]
    private GameObject m_compensationObj = null;

    /// <summary>
    /// The values double as indexes into m_iconList and keys of m_materialNameDic, so the icon
    /// array must hold the stone sprite at 0 and the gold sprite at 1.
    /// </summary>
    private enum MaterialKind
    {
        Stone = 0,
        Gold = 1,
    }

    private Dictionary<int, string> m_materialNameDic
        = new Dictionary<int, string>
        { { (int)MaterialKind.Stone, "皇石" },
        { (int)MaterialKind.Gold, "ゴールド" } };

    // Use this for initialization
    void Start()
    {
    }


    /// <summary>
    /// ガチャptを皇石で交換する
    /// </summary>
    public void Open_BuyStone(string message, int stoneCount, Action callback = null)
    {
        m_messageText.text = message;

        m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", "皇石");

        // "#,0" groups thousands, so 12345 shows as "12,345" under a culture that uses commas.
        m_haveMaterialCountText.text = m_haveMaterialCountText.text.Replace("n", stoneCount.ToString("#,0"));

        m_buyButton.onClick.AddListener(() =>
        {
            OpenStoneShop(callback);
        });

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        StartCoroutine(LoadShopData());
    }

    public void Open(string itemName, int stoneCount, bool isCompensationStone, Action callback = null)
    {

        // With a null or empty itemName, the whole lead-in phrase containing the token is removed
        // rather than leaving a blank name.
        if (!string.IsNullOrEmpty(itemName))
        {
            m_messageText.text = m_messageText.text.Replace("商品名", itemName);
        }
        else
        {
            m_messageText.text = m_messageText.text.Replace("商品名を購入するための\n", itemName);
        }

        if (isCompensationStone)
        {
            m_messageText.text = m_messageText.text.Replace("素材名", "有償皇石");

            m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", "有償皇石");

            // The compensation marker is only switched on here; the normal-stone branch leaves it
            // as it was.
            m_compensationObj.SetActive(isCompensationStone);
        }
        else
        {
            m_messageText.text = m_messageText.text.Replace("素材名", "皇石");

            m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", "皇石");
        }

        m_haveMaterialCountText.text = m_haveMaterialCountText.text.Replace("n", stoneCount.ToString("#,0"));

        m_buyButton.onClick.AddListener(() =>
        {
            OpenStoneShop(callback);
        });

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        StartCoroutine(LoadShopData());
    }

    public void Open(string itemName, string materialName, int materialCount, Action callback = null)
    {
        m_messageText.text = m_messageText.text.Replace("商品名", itemName);
        m_messageText.text = m_messageText.text.Replace("素材名", materialName);

        m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", materialName);

        string place = String.Empty;

        // Only the two stone names and the gold name are handled. Any other name gets no icon, no
        // buy listener and an empty unit.
        if (materialName == "皇石" || materialName == "有償皇石")
        {
            place = "個";

            m_materialIcon.sprite = m_iconList[(int)MaterialKind.Stone];

            m_buyButton.onClick.AddListener(() =>
            {
                OpenStoneShop(callback);
            });

            // For this branch, Init comes from LoadShopData once the request finishes.
            StartCoroutine(LoadShopData());

            m_compensationObj.SetActive(materialName == "有償皇石");
        }
        else if (materialName == "ゴールド")
        {
            m_materialIcon.sprite = m_iconList[(int)MaterialKind.Gold];

            place = "枚";

            // The gold list is read when the dialog opens and captured by the listener, not
            // re-read on click.
            ShopGoldData[] goldDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData).GetDataAll<ShopGoldData>(); 

            m_buyButton.onClick.AddListener(() =>
            {
                OnCloseCompleteCallback = () =>
                {
                    // ゴールド購入テーブルの呼び出し
                    ScrambleDialogUtil.ShowDialog_GoldShop(goldDataList, null);
                };

                this.OnClose(m_buyButton.gameObject);
            });

            Init();
        }

        // The "n個" pair is replaced as a whole, so the unit comes from place; 2500 gold gives
        // "2,500枚".
        m_haveMaterialCountText.text = m_haveMaterialCountText.text.Replace
            ("n個",
            String.Format("{0:#,0}{1}", materialCount, place));

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });
    }

    public void Open(string message, int materialType, int materialCount, Action callback = null)
    {
        m_TitleText.text = "販売リスト更新";
        m_messageText.text = message;

        string materialStr = String.Empty;

        // materialType is offset by one against MaterialKind: 1 maps to stone and 2 to gold. Any
        // other value misses and leaves materialStr null, and .NET's Replace with a null value
        // deletes the "素材名" tokens.
        m_materialNameDic.TryGetValue(materialType - 1, out materialStr);

        m_messageText.text = m_messageText.text.Replace("素材名", materialStr);

        m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", materialStr);

        string place = String.Empty;

        if (materialStr == "皇石")
        {
            place = "個";

            m_materialIcon.sprite = m_iconList[(int)MaterialKind.Stone];

            m_buyButton.onClick.AddListener(() =>
            {
                OpenStoneShop(callback);
            });

            StartCoroutine(LoadShopData());
        }
        else if (materialStr == "ゴールド")
        {
            m_materialIcon.sprite = m_iconList[(int)MaterialKind.Gold];

            place = "枚";

            ShopGoldData[] goldDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopGoldData).GetDataAll<ShopGoldData>();

            m_buyButton.onClick.AddListener(() =>
            {
                OnCloseCompleteCallback = () =>
                {
                    // ゴールド購入テーブルの呼び出し
                    ScrambleDialogUtil.ShowDialog_GoldShop(goldDataList, null);
                };

                this.OnClose(m_buyButton.gameObject);
            });

            Init();
        }

        m_haveMaterialCountText.text = m_haveMaterialCountText.text.Replace
            ("n個",
            String.Format("{0:#,0}{1}", materialCount, place));

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });
    }

    public void Open(DailyShopNode.DailyDetailData detailData, Action callback = null)
    {
        m_TitleText.text = m_TitleText.text.Replace("購入", "交換");
        m_messageText.text = m_messageText.text.Replace("商品名", detailData.m_productName);
        m_messageText.text = m_messageText.text.Replace("購入", "交換");
        m_messageText.text = m_messageText.text.Replace("素材名", detailData.m_materialName);
        // This only matches after the two preceding replacements have turned the question into the
        // material name followed by the exchange wording, so the order of these lines matters.
        m_messageText.text = m_messageText.text.Replace(detailData.m_materialName + "を交換しますか?", string.Empty);

        m_haveMaterialNameText.text = m_haveMaterialNameText.text.Replace("素材名", detailData.m_materialName);
        m_materialIcon.sprite = AssetManager.Instance.GetAsset("spritepackingassets/" + detailData.m_itemIconPathName, typeof(Sprite)) as Sprite;

        string place = String.Empty;

        // Only the material matching m_itemGachaMedal gets a buy action; for other materials this
        // overload attaches no buy listener.
        if (detailData.m_materialItemId == m_itemGachaMedal)
        {
            place = "枚";
            m_buyButtonText.text = "ガチャへ";

            m_buyButton.onClick.AddListener(() =>
            {
                // ガチャ更新処理
                OnCloseCompleteCallback = () =>
                {
                    SceneChanger.Instance.Change("Gacha", null);
                };

                this.OnClose(m_buyButton.gameObject);
            });
        }

        m_haveMaterialCountText.text = m_haveMaterialCountText.text.Replace
            ("n個",
            String.Format("{0:#,0}", detailData.m_materialHave + place));

        m_cancelButton.onClick.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        m_backKeyOption.onTapBack.AddListener(() =>
        {
            this.OnClose(m_cancelButton.gameObject);
        });

        Init();
    }

    private void OpenStoneShop(Action callback)
    {
        // Stone-shop data is read from the pool at click time. If there is none, no follow-up
        // dialog is queued, but the callback still runs and the dialog still closes.
        ShopStoneData[] stoneDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();

        if (stoneDataList != null && stoneDataList.Length != 0)
        {
            OnCloseCompleteCallback = () =>
            {
                ScrambleDialogUtil.ShowDialog_StoneShop(stoneDataList, null);
            };
        }

        // The caller's callback runs before OnClose.
        if (callback != null)
        {
            callback();
        }

        this.OnClose(m_buyButton.gameObject);
    }

    /// <summary>
    /// Shows the connecting indicator around Api_GetShopInformation and calls Init only after that
    /// request completes.
    /// </summary>
    private IEnumerator LoadShopData()
    {
        Menu_NowLoading.Instance.Setup_Connecting();

        yield return Apis.Api_GetShopInformation();

        Menu_NowLoading.Instance.Deactive_Connecting(true);

        Init();
    }
}
