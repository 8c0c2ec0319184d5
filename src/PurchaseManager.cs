/*
 * Drives one Unity IAP consumable purchase together with the game server's deposit records.
 * Purchase asks the server to create a deposit, keeps the returned bridge transaction ID, then
 * initializes Unity Purchasing with the given product list. OnInitialized either starts the store
 * purchase or, when an earlier purchase left saved receipt data in PlayerPrefs, resends that data
 * instead. ProcessPurchaseAndroid saves the receipt before posting it and confirms the store
 * transaction only after the server update, so a failed update leaves the receipt to resend on the
 * next Purchase call. Outcomes reach the caller through EndPurchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;


public class PurchaseManager : IStoreListener
{
    /// <summary>
    /// RESTORED means an earlier or duplicate purchase was settled rather than a new one completed.
    /// </summary>
    public enum PURCHASE_RESULT
    {
        SUCCESS,
        FAILED,
        CANCELED,
        RESTORED,
    }
	
	//License Key
	private static string AndroidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Starts as a no-op so EndPurchase can invoke it without a null check.
    /// </summary>
    private System.Action<PURCHASE_RESULT> PurchaseResultCallback = (PURCHASE_RESULT result) => { };

    IStoreController StoreController;
    IExtensionProvider StoreExtensionProvider;

    /// <summary>
    /// Holds the product being bought or resent. It is set to the saved product ID in restore mode
    /// and cleared after a successful server update.
    /// </summary>
    string PurchaseProductID;

    /// <summary>
    /// Coroutines for server calls run on this object, so InitializePurchase must be called before
    /// Purchase.
    /// </summary>
    MonoBehaviour HostObject;

    /// <summary>
    /// Server deposit ID from StartTransaction; it is saved with the receipt and sent in the
    /// deposit update.
    /// </summary>
    int BridgeTransactionID;

    /// <summary>
    /// Set by Purchase when saved receipt data exists; ProcessPurchase then leaves any store
    /// delivery pending.
    /// </summary>
    public bool RestoreMode;
    public bool IOSRestoreDataFound;
    static Action<PURCHASE_RESULT> dlm;


    public void InitializePurchase(MonoBehaviour obj)
    {
        HostObject = obj;
    }

    public void Purchase(string productID, string[] productIDList, System.Action<PURCHASE_RESULT> endCallBack)
    {
        StartPurchase();

        if(endCallBack == null)
        {
            return;
        }
        PurchaseResultCallback = endCallBack;

        // A product missing from productIDList fails before any server call or store
        // initialization.
        if (System.Array.IndexOf(productIDList, productID) == -1)
        {
            EndPurchase(PURCHASE_RESULT.FAILED);
            return;
        }

        // Saved receipt data takes priority: the requested productID is ignored and the saved
        // product is resent.
        if (HasRestoreData())
        {
            RestoreMode = true;
            PurchaseProductID = GetRestoreData().product_id;
        }
        else
        {
            RestoreMode = false;
            PurchaseProductID = productID;
        }

        //リトライ時対応
        HostObject.StartCoroutine(StartTransaction(PurchaseProductID, () => {

            // Runs only after the server deposit exists, so BridgeTransactionID is set before the
            // store can deliver a purchase. Every listed ID is registered as consumable.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(AndroidPublicKey);

            for (int i = 0; i < productIDList.Length; i++)
            {
                builder.AddProduct(productIDList[i], ProductType.Consumable);
            }
            // Results arrive later in OnInitialized or OnInitializeFailed on this instance.
            UnityPurchasing.Initialize(this, builder);
        }));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        StoreController = controller;
        StoreExtensionProvider = extensions;

        // A missing controller or extension provider ends as FAILED.
        if (StoreController == null || StoreExtensionProvider == null)
        {
            EndPurchase(PURCHASE_RESULT.FAILED);
            return;
        }

        if (RestoreMode == true)
        {
            var restoreData = GetRestoreData();
            // Resends the saved receipt. On success, the pending store transaction for the saved
            // product is confirmed and RESTORED is reported.
            HostObject.StartCoroutine(UpdateTransaction(restoreData, (UserData userData) => {

                StoreController.ConfirmPendingPurchase(StoreController.products.WithID(restoreData.product_id));

                //購入ステータスの更新
                PurchaseProductID = null;

                EndPurchase(PURCHASE_RESULT.RESTORED);
            }, 
            (object www) => {
                // A server error response goes to RestoreErrorHandling; a null error is a plain
                // failure.
                if(www != null)
                {
                    RestoreErrorHandling(www, StoreController.products.WithID(restoreData.product_id));
                }
                else
                {
                    EndPurchase(PURCHASE_RESULT.FAILED);
                }
            }));
        }
        else
        {
            if (GetOneTimeBridgeTransactionID() == 0)
            {
                var purchaseProduct = StoreController.products.WithID(PurchaseProductID);
                // The product must be known to the store and available to purchase; otherwise the
                // call ends as FAILED before any store purchase starts.
                if ((purchaseProduct != null) && purchaseProduct.availableToPurchase)
                {
                    SaveOneTimeBridgeTransactionID(BridgeTransactionID);
                    // The outcome arrives through ProcessPurchase or OnPurchaseFailed.
                    StoreController.InitiatePurchase(purchaseProduct);
                }
                else
                {
                    EndPurchase(PURCHASE_RESULT.FAILED);
                }
            }
            else
            {
                IOSRestoreDataFound = true;
                BridgeTransactionID = GetOneTimeBridgeTransactionID();
                ClearOneTimeBridgeTransactionID();
            }
        }
    }

    public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
    {
            switch (error)
            {
            case UnityEngine.Purchasing.InitializationFailureReason.AppNotKnown:
                break;
            case UnityEngine.Purchasing.InitializationFailureReason.NoProductsAvailable:
                break;
            case UnityEngine.Purchasing.InitializationFailureReason.PurchasingUnavailable:
                break;
            }
        // Every initialization failure reason ends as FAILED.
        EndPurchase(PURCHASE_RESULT.FAILED);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // In restore mode, store deliveries stay pending; OnInitialized confirms the saved product
        // once the server accepts it.
        if (RestoreMode)
        {
            return PurchaseProcessingResult.Pending;
        }
        return ProcessPurchaseAndroid(args);
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product item, PurchaseFailureReason r)
    {
        if (r == PurchaseFailureReason.UserCancelled)
        {
            EndPurchase(PURCHASE_RESULT.CANCELED);
        }
        else if(r == PurchaseFailureReason.DuplicateTransaction)
        {
            //二重購入ダイアログ対策
            StoreController.ConfirmPendingPurchase(item);
            // The duplicate is confirmed before the caller is told RESTORED, so the store no
            // longer holds it pending.
            EndPurchase(PURCHASE_RESULT.RESTORED);
        }
        else
        {
            // Other store failure reasons end as FAILED, which keeps any saved receipt data for
            // the next attempt.
            EndPurchase(PURCHASE_RESULT.FAILED);
        }
    }

    //内部挙動

    void StartPurchase()
    {
    }

    void EndPurchase(PURCHASE_RESULT purchaseResut)
    {

        // FAILED keeps saved receipt data so the next Purchase resends it in restore mode; the
        // other three results clear it.
        if (purchaseResut == PURCHASE_RESULT.SUCCESS || purchaseResut == PURCHASE_RESULT.RESTORED || purchaseResut == PURCHASE_RESULT.CANCELED)
        {
            ClearRestoreData();
            ClearOneTimeBridgeTransactionID();
        }

        PurchaseResultCallback(purchaseResut);
    }

    IEnumerator StartTransaction(string productID, Action successCallBack)
    {
        yield return Apis.Api_create_deposit(productID);
        // The ID comes from the first BridgeTransactionData entry in the pool, as filled by the
        // create-deposit call.
        BridgeTransactionID = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BridgeTransactionData).GetAtIdx(0) as BridgeTransactionData).bridge_trans_id;
        successCallBack();
    }


    IEnumerator UpdateTransaction(UpdateDepositJob.DepositData depositData, Action<UserData> successCallBack, Norberex.BaseSystem.Http.HttpManager.OnErrorCallback faileCallBack)
    {
        // Server errors go to faileCallBack, and the UserData passed on is read from the pool
        // after the call returns.
        yield return Apis.Api_update_deposit(depositData, faileCallBack);
        UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
        successCallBack(userData);
    }


    bool HasRestoreData()
    {
        //購入中のデータが中途結果が残ってるかどうか
        if (!String.IsNullOrEmpty(PlayerPrefs.GetString("SavedProductID")))
        {
            // Only a saved product ID counts as restorable; other saved keys found without it are
            // cleared and ignored.
            return true;
        }
        else if (PlayerPrefs.GetInt("SavedBridgeTransactionID") != 0)
        {
            //暫定対応。ここに入ってるときは、SavedProductIDが入ってないと異常
            ClearRestoreData();
            return false;
        }
        else if (!String.IsNullOrEmpty(PlayerPrefs.GetString("SavedpayloadString")))
        {
            //暫定対応。ここに入ってるときは、SavedProductIDが入ってないと異常
            ClearRestoreData();
            return false;
        }
        else if (!String.IsNullOrEmpty(PlayerPrefs.GetString("SavedtransactionID")))
        {
            //暫定対応。ここに入ってるときは、SavedProductIDが入ってないと異常
            ClearRestoreData();
            return false;
        }
        return false;
    }

    void SaveOneTimeBridgeTransactionID(int bridgeTransaction)
    {
        //iOS用の復元ケース
    }


    int GetOneTimeBridgeTransactionID()
    {
        return 0;
    }

    void ClearOneTimeBridgeTransactionID()
    {
    }

    void ClearRestoreData()
    {
        // Removes the four keys that SaveRestoreData writes.
        PlayerPrefs.DeleteKey("SavedProductID");
        PlayerPrefs.DeleteKey("SavedBridgeTransactionID");
        PlayerPrefs.DeleteKey("SavedpayPurchaseData");
        PlayerPrefs.DeleteKey("SavedSignature");
    }

    void SaveRestoreData(string productID, int bridgeTransaction, string payload, string transaction)
    {
        PlayerPrefs.SetString("SavedProductID", productID);
        PlayerPrefs.SetInt("SavedBridgeTransactionID", bridgeTransaction);
        PlayerPrefs.SetString("SavedpayPurchaseData", payload);
        PlayerPrefs.SetString("SavedSignature", transaction);
        // Written to disk immediately so the receipt survives an app exit before the server update
        // finishes.
        PlayerPrefs.Save();
    }

    UpdateDepositJob.DepositData GetRestoreData()
    {
        // The two empty strings fill the same constructor slots left empty in
        // ProcessPurchaseAndroid.
        UpdateDepositJob.DepositData dataList = new UpdateDepositJob.DepositData(
                PlayerPrefs.GetString("SavedProductID", string.Empty),
                PlayerPrefs.GetInt("SavedBridgeTransactionID", 0),
                string.Empty,
                string.Empty,
                PlayerPrefs.GetString("SavedpayPurchaseData", string.Empty),
                PlayerPrefs.GetString("SavedSignature", string.Empty)
            );
        return dataList;
    }

    PurchaseProcessingResult ProcessPurchaseAndroid(PurchaseEventArgs args)
    {
        // The Unity IAP receipt JSON holds a Payload string. On Google Play that Payload is itself
        // JSON carrying the purchase json and its signature, so decoding takes three steps.
        var receiptWrapper = MiniJson.JsonDecode(args.purchasedProduct.receipt) as Dictionary<string, object>;
        var payload = receiptWrapper["Payload"].ToString();
        var wrapper = MiniJson.JsonDecode(payload) as Dictionary<string, object>;
        var signature = wrapper["signature"].ToString();
        var json = wrapper["json"].ToString();

        var payDetail = MiniJson.JsonDecode(json) as Dictionary<string, object>;

        // A receipt for any other product is neither saved nor sent, and no result is reported for
        // it.
        if (payDetail["productId"].ToString()== PurchaseProductID)
        {

            // The receipt is saved before the server call so that a failed or interrupted update
            // can be resent later.
            SaveRestoreData(PurchaseProductID, BridgeTransactionID, json, signature);

            UpdateDepositJob.DepositData depositData = new UpdateDepositJob.DepositData(
                PurchaseProductID, 
                BridgeTransactionID, 
                string.Empty,
                string.Empty,
                json, 
                signature
            );

            HostObject.StartCoroutine(UpdateTransaction(depositData, (UserData userData) =>
            {
                    // Records the purchase with the product's localized price for analytics.
                    MetapsAnalyticsScript.TrackPurchase(PurchaseProductID, (double)args.purchasedProduct.metadata.localizedPrice, "JPY");

                    //購入ステータスの更新
                    PurchaseProductID = null;
                
                    // The store transaction is confirmed only after the server has recorded the
                    // deposit.
                    StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                    EndPurchase(PURCHASE_RESULT.SUCCESS);
            }, 
            (object www) =>
            {
                // On server failure the transaction stays pending and the saved receipt stays in
                // place.
                EndPurchase(PURCHASE_RESULT.FAILED);
            }));
        }
        // Always returns Pending; confirmation happens later through ConfirmPendingPurchase.
        return PurchaseProcessingResult.Pending;
    }

    void RestoreErrorHandling(object www, Product purchaseProduct)
    {
        var warpper = (WWW)www;
        try
        {
            bool isValidHash;
            // The response body is parsed as an error envelope; a null result ends as FAILED, and
            // a parse exception falls through to FAILED below.
            var res = JsonUtility.FromJson<Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(warpper, out isValidHash));
            if(res != null)
            {
                res.isValidHash = isValidHash;
            }
            else
            {
                EndPurchase(PURCHASE_RESULT.FAILED);
                return;
            }
            // Only error code E23002 is treated as already settled: the pending product is
            // confirmed and RESTORED is reported.
            if(res.ErrorCode == "E23002")
            {
                StoreController.ConfirmPendingPurchase(purchaseProduct);
                EndPurchase(PURCHASE_RESULT.RESTORED);
                return;
            }
        }
        catch(Exception)
        {
            
        }
        EndPurchase(PURCHASE_RESULT.FAILED);
    }
}
