/*
 * Request job that exchanges an item in the exchange shop by posting its id and amount to
 * api/shop_exchanges/exchange. Its reply uses the same ExchangeShopResponse type as the shop list,
 * so a successful exchange replaces the pooled shop data. Errors are parsed as JSON and sorted by
 * code: some show the common error dialog, others show a short alert, and each of those aborts
 * HttpManager. Other codes and bodies that fail to parse go to the base handler.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api
{
    /// <summary>
    /// 交換所　商品交換
    /// </summary>
    [System.Serializable]
    public class ExchangeBuyItemRequestJob : AbstractApiRequestJob<ExchangeShopResponse>
	{
        //================================================================================
        // Request
        //================================================================================
        [Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField]
            int id;
            [SerializeField]
            int amount;

			public ReqParam(int _item_id,int _amount)
            {
                // The _item_id argument is sent under the JSON key id.
                id = _item_id;
                amount = _amount;
			}
        }

        //================================================================================
        // Constructors.
        //================================================================================
        public ExchangeBuyItemRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
        {
        }

        //================================================================================
        // URL
        //================================================================================
        private static String URL { get { return ServerURL.CreateApiURL("api/shop_exchanges/exchange"); } }

        internal override void OnErrorResponce(object error)
        {
            // The shared Apis.m_isNotFoundUser flag is set to false on every error, before any
            // parsing.
            Apis.m_isNotFoundUser = false;
            CommonResponse<ErrorHnaderResponse> response;
            WWW www = (WWW)error;
            try
            {
                bool isValidBytes;
                response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(www, out isValidBytes));
                response.isValidHash = isValidBytes;
            }
            catch (Exception)
            {
                /* JSON変換に失敗したらやむなく決められた文言を表示 */
                base.OnErrorResponce(error);
                return;
            }

            if (response != null && response.Message != null && response.ErrorCode != null )
            {
                HttpManager httpManager = HttpManager.Instance;
                // Each handled code ends with Abort and a return, so the base handler never runs
                // for these codes.
                switch (response.ErrorCode)
                {
                    /* 強制ダウンロードが発生するような文言であれば、共通ポップアップで表示する */
                    case "E21207":
                    case "E21206":
                    case "E21208":
                        // These three codes show the server's code and message in the common
                        // dialog, with no callbacks.
                        ScrambleDialogUtil.Setup_NormalError(response.ErrorCode, response.Message, null, null);
                        httpManager.Abort();
                        return;
                    case "E20601":
                    case "E21905":
                    case "E21901":
                    case "E21903":
                        // These four codes show one fixed alert text instead of the server's
                        // message.
                        AlertMessage.Instance.PlayAlert("アイテムの交換に失敗しました");
                        httpManager.Abort();
                        return;

                    case "E21902":
                        // E21902 gets its own fixed alert text.
                        AlertMessage.Instance.PlayAlert("取得済みの為、交換できません");
                        httpManager.Abort();
                        return;

                    // Unlisted codes break out of the switch and reach the base handler below.
                    default:
                        break;
                }
            }
            base.OnErrorResponce(error);
        }

        
    }
}
