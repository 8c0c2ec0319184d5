/*
 * Base class for shop dialogs. Open only calls Init, and Close closes via the close button's
 * object when it exists. OnPurchase starts a store purchase and forwards the result to a callback
 * supplied by the caller. Subclasses may override Open and Close.
 */
using System;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Device;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// ショップダイアログベースクラス.
/// </summary>
public class Dialog_ShopBase : DialogBase
{
    #region public
    /// <summary>
    /// 開く.
    /// </summary>
    public virtual void Open()
    {
        

        Init();
    }


    
    #endregion

    #region not public

    [SerializeField]
    protected Button m_closeButton;

    /// <summary>
    /// 開始.
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    protected virtual void Close()
    {
        // Returns without closing when the close button is unassigned or destroyed.
        if (m_closeButton == null || m_closeButton.gameObject == null)
        {
            return;
        }

        OnClose(m_closeButton.gameObject);
    }

    /// <summary>
    /// 購入処理
    /// </summary>
    protected void OnPurchase(string productId, string[] productIdList, System.Action<PurchaseManager.PURCHASE_RESULT> callback)
    {
        // This method never hides the overlay it shows here, so the overlay must be removed in the
        // result callback.
        Menu_NowLoading.Instance.Setup_Connecting();

        //課金処理
        PurchaseManager purchaseManager = new PurchaseManager();
        purchaseManager.InitializePurchase(this);
        //先ほど追加した商品IDを引数に購入処理
        purchaseManager.Purchase(productId, productIdList, (_r) =>
        {
            // A null callback is allowed, and the result is then dropped.
            if (callback != null)
            {
                callback.Invoke(_r);
            }
        });
    }
    #endregion
}
