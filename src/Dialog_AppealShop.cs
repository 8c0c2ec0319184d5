/*
 * Pass purchase dialog showing a banner with Yes, No and help buttons. The two Open overloads
 * differ in what decides whether Yes may buy: the node's isBuy flag or the data's user_is_bought
 * flag. Yes goes to CheckBuy. For currency_type 26 it checks the birthday and then runs a store
 * purchase through PurchaseManager. For any other type it compares the held currency with
 * stone_price and buys through Api_BuyPass. Each purchase path ends by invoking m_buyCallBack and
 * closing. The result dialog or header effect to show afterwards is chosen through
 * OnCloseCompleteCallback.
 */
using Norberex.BaseSystem.AB;
using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.Util;
using Scramble.Game.Master;
using Scramble.Game.Common;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections;

public class Dialog_AppealShop : DialogBase
{

	//「Yes」ボタン
	[SerializeField] Button m_yesButton;
	//「No」ボタン
	[SerializeField] Button m_noButton;
	//「購入は安心？」ボタン
	[SerializeField] Button m_helpButton;
	//パスポート画像
	[SerializeField] Image m_image;

	//購入時のコールバック
	private Action m_buyCallBack;

	private void Start()
	{

	}

	//ショップのダイアログを開く
	public void Open(ShopGachaPassportData data, ShopGachaPassportNode node, string[] idList, Action buyCallBack = null)
	{
		//「No」ボタンが押されたとき
		m_noButton.onClick.AddListener(() => { OnClose(m_noButton.gameObject); });
		//「Yes」ボタンが押されたとき
		m_yesButton.onClick.AddListener(() =>
		{
			// Buyable only when the node says so; otherwise shows why, with the node's remaining
			// count and time limit.
			if (node.isBuy)
			{
				CheckBuy(data, idList);
			}
			else
			{
				ScrambleDialogUtil.ShowDialog_NotBuyGachaPath(data, node.saleRemainCount, node.limitTime);
			}
		});
		//「購入は安心？」が押されたとき
		m_helpButton.onClick.AddListener(() => { OpenHelpDialog(data); });

		m_buyCallBack = buyCallBack;

		//画像がなかったらデフォルト値
		if (string.IsNullOrEmpty(data.image_path))
		{

			// With no image path, pass_type 1 and 2 each get a fixed banner; any other type leaves
			// the sprite as it was.
			if (data.pass.pass_type == 1)
			{
				m_image.sprite = AssetManager.Instance.GetAsset("singleassets/banner_shop_bg_0002", typeof(Sprite)) as Sprite;
			}
			else if (data.pass.pass_type == 2)
			{
				m_image.sprite = AssetManager.Instance.GetAsset("singleassets/banner_shop_bg_0001", typeof(Sprite)) as Sprite;
			}
		}
		else
		{
			m_image.sprite = AssetManager.Instance.GetAsset("singleassets/" + data.image_path, typeof(Sprite)) as Sprite;
		}

		//初期化
		Init();
	}

	//ショップのダイアログを開く
	public void Open(ShopGachaPassportData data, string[] idList, Action buyCallBack = null)
	{
		//「No」ボタンが押されたとき
		m_noButton.onClick.AddListener(Close);
		//「Yes」ボタンが押されたとき
		m_yesButton.onClick.AddListener(() =>
		{
			// Here the user's own purchase flag decides; a pass already bought shows the
			// not-buyable dialog with the user's limit count and expiry.
			if (!data.user_is_bought)
			{
				CheckBuy(data, idList);
			}
			else
			{
				ScrambleDialogUtil.ShowDialog_NotBuyGachaPath(data, data.user_limit_count, data.user_expire);
			}
		});
		//「購入は安心？」が押されたとき
		m_helpButton.onClick.AddListener(() => { OpenHelpDialog(data); });

		m_buyCallBack = buyCallBack;

		//画像がなかったらデフォルト値
		if (string.IsNullOrEmpty(data.image_path))
		{

			if (data.pass.pass_type == 1)
			{
				m_image.sprite = AssetManager.Instance.GetAsset("singleassets/banner_shop_bg_0002", typeof(Sprite)) as Sprite;
			}
			else if (data.pass.pass_type == 2)
			{
				m_image.sprite = AssetManager.Instance.GetAsset("singleassets/banner_shop_bg_0001", typeof(Sprite)) as Sprite;
			}
		}
		else
		{
			m_image.sprite = AssetManager.Instance.GetAsset("singleassets/" + data.image_path, typeof(Sprite)) as Sprite;
		}

		//初期化
		Init();
	}

	//保険のため用意
	private void Close()
	{
		// Closes only while the Yes button still exists, because OnClose is given that button's
		// object.
		if (m_yesButton != null && m_yesButton.gameObject != null)
		{
			OnClose(m_yesButton.gameObject);
		}
	}

	//購入するかチェック
	private void CheckBuy(ShopGachaPassportData data, string[] idList)
	{
		// currency_type 26 takes the store-purchase path; every other type is paid from a balance
		// in the user data.
		if (data.currency_type == 26)
		{
			//生年月日データチェック
			CheckBirthDayData(data, data.productId, idList);
		}
		else
		{
			//所持数を取得
			UserData lData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
			// Balance starts as vermillion_stone; type 2 switches it to gold and type 24 to
			// pay_vermillion_stone. For example, type 24 with 50 held and a price of 100 shows the
			// not-enough dialog with its flag true.
			int lHaveCurrencyCount = lData.vermillion_stone;
			if (data.currency_type == 2)
			{
				lHaveCurrencyCount = lData.gold;
			}
			if (data.currency_type == 24)
			{
				lHaveCurrencyCount = lData.pay_vermillion_stone;
			}
			//所持個数が足りるか確認する
			if (lHaveCurrencyCount >= data.stone_price)
			{
				//朱王冠購入通信
				//コルーチンを開始
				StartCoroutine(BuyGachaPassStoneApi(data));
			}
			else
			{
				// Closing that dialog calls Close, so this dialog closes as well.
				ScrambleDialogUtil.ShowDialog_NotEnoughStone(
						data.name,
						lHaveCurrencyCount,
						data.currency_type == 24,
						Close
				);
			}
		}
	}

	//ヘルプダイアログを開く
	private void OpenHelpDialog(ShopGachaPassportData data)
	{
		// Help exists only for pass types 1 and 2; other types do nothing.
		switch (data.pass.pass_type)
		{
			case 1:
				ScrambleDialogUtil.ShowDialog_HelpGachaPath();
				break;
			case 2:
				ScrambleDialogUtil.ShowDialog_PremiumLoginDetail(data);
				break;
		}
	}

	//生年月日データチェック
	private void CheckBirthDayData(ShopGachaPassportData data, string productId, string[] idList)
	{
		// A registered birthday buys straight away. Otherwise the age verification dialog opens,
		// and its callback, handed on to the confirmation dialog, performs the purchase after
		// registration.
		DeviceManager.CheckBirthDayData((isRegistration) =>
		{
			if (isRegistration)
			{
				//登録されてるなら王冠購入
				BuyGachaPass(data, productId, idList);
			}
			else
			{
				//登録されていないなら、生年月日登録のダイアログを表示
				ScrambleDialogUtil.ShowDialog_AgeVerification(() =>
				{
					BuyGachaPass(data, productId, idList);
				});
			}
		});
	}

	//プロダクトIDを指定して商品購入
	private void BuyGachaPass(ShopGachaPassportData data, string productId, string[] idList)
	{
		//通信中に見えちゃ行けない
		Menu_NowLoading.Instance.Setup_Connecting();

		//購入処理
		PurchaseManager lPurchaseManager = new PurchaseManager();
		// The purchase manager is initialized with this component before Purchase is called.
		lPurchaseManager.InitializePurchase(this);
		// The server-side step begins only when the store reports a result.
		lPurchaseManager.Purchase(productId, idList, (_r) =>
		{
			//サーバ購入処理
			StartCoroutine(BuyGachaPassApi(data, _r));
		});
	}

	//暗号購入の処理
	private IEnumerator BuyGachaPassStoneApi(ShopGachaPassportData data)
	{
		//購入完了のダイアログ
		OnCloseCompleteCallback = () => ScrambleDialogUtil.ShowDialog_ItemBuyResult(data.name, 1, string.Empty, null);

		//通信中に見えちゃ行けない
		Menu_NowLoading.Instance.Setup_Connecting();
		//暗号購入の通信
		yield return Apis.Api_BuyPass(data.id);
		// The result dialog was set as the close callback before the request, so it appears after
		// Close. The header reload refreshes the shown balances.
		Menu_NowLoading.Instance.Deactive_Connecting(true);
		//ヘッダーを再描画
		Menu_Header.Instance.Reload(true);
		//コールバック呼び出し
		if (m_buyCallBack != null)
		{
			m_buyCallBack();
		}
		//閉じる
		Close();
	}

	//暗号購入の処理
	private IEnumerator BuyGachaPassApi(ShopGachaPassportData data, PurchaseManager.PURCHASE_RESULT result)
	{
		//通信が終了するまで見えちゃ行けない
		Menu_NowLoading.Instance.Deactive_Connecting(true);
		// SUCCESS continues straight into OnBuySuccess. RESTORED first shows the result dialog,
		// whose callback starts OnBuySuccess. Any other result shows the result dialog after this
		// one closes.
		if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS)
		{
			// Yielding the nested enumerator makes this coroutine wait until OnBuySuccess
			// finishes.
			yield return OnBuySuccess(data, result);
		}
		//復元の場合
		else if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
		{
			ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id, () => StartCoroutine(OnBuySuccess(data, result)));
		}
		else
		{
			OnCloseCompleteCallback = () =>
			{
					//購入結果のダイアログ
					ScrambleDialogUtil.ShowDialog_StoneBuyResult(result, data.id, null);
			};
			//コールバック呼び出し
			if (m_buyCallBack != null)
			{
				m_buyCallBack();
			}

			//閉じる
			Close();
		}
	}

	//購入成功の時の処理
	private IEnumerator OnBuySuccess(ShopGachaPassportData data, PurchaseManager.PURCHASE_RESULT result)
	{
		//成功したなら
		if (result == PurchaseManager.PURCHASE_RESULT.SUCCESS && data.isShowStoneIcon)
		{
			//消費したら取得通貨を表示
			OnCloseCompleteCallback = delegate ()
			{
				// Only for SUCCESS with isShowStoneIcon, the header plays a gain effect of
				// getStoneCount after the dialog has closed.
				Menu_Header.Instance.PlayGetPointEffect(Menu_Header.AbsorptionEffType.STONE, Vector2.zero, data.getStoneCount);
			};
		}

		//通信
		Menu_NowLoading.Instance.Setup_Connecting();
		//購入終了
		yield return Apis.Api_GetShopInformation();
		// Shop information is fetched again before the callback, so the caller sees the updated
		// state.
		Menu_NowLoading.Instance.Deactive_Connecting(true);

		//コールバック呼び出し
		if (m_buyCallBack != null)
		{
			// Runs before Close; restored purchases also reload the header.
			m_buyCallBack();
		}
		//復元の場合
		if (result == PurchaseManager.PURCHASE_RESULT.RESTORED)
		{
			//ヘッダーを再描画
			Menu_Header.Instance.Reload(true);
		}

		//閉じる
		Close();
	}
}
